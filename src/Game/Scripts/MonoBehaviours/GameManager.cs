/*
 * Holds the global input block and forwards sound requests to SoundManager. BlockInput and
 * UnblockInput set the static GeneralSettings.IsBlockInput flag that the click, drag and scene
 * handlers check before acting; timed blocks are counted so that a plain unblock cannot end them
 * early. The sound helpers fix the source index for common cases: 1 is the second source and -1
 * the repeat source.
 */
namespace Game.Scripts.MonoBehaviours
{
    using System.Collections;
    using UnityEngine;

    public class GameManager : Singleton<GameManager>
    {
        [Header("*********ALL Starts From SceneHolder*********")]
        public SoundManager SoundManager;

        private bool _isBlockInput;
        /// <summary>
        /// Number of BlockInputForTime coroutines still waiting.
        /// </summary>
        private int _timeBlockCount;

        /// <summary>
        /// Sets both the shared flag and this instance's copy; a plain call is lifted by any
        /// UnblockInput made while no timed block runs.
        /// </summary>
        public static void BlockInput()
        {
            GeneralSettings.IsBlockInput = true;
            Instance._isBlockInput = true;
        }

        public static void BlockInputForTime(float time)
        {
            _StartCoroutine(Instance._BlockInputForTime(time));
        }

        /// <summary>
        /// Example: blocks of 8 and 3 seconds started together raise the count to 2; at 3 seconds
        /// it drops to 1 and that unblock is skipped, and at 8 seconds it reaches 0 and input is
        /// freed.
        /// </summary>
        private IEnumerator _BlockInputForTime(float time)
        {
            BlockInput();
            // While a timed block runs, UnblockInput returns early. For example, fades that end
            // inside the eight-second level-done block cannot release input.
            _timeBlockCount++;
            yield return new WaitForSeconds(time);
            _timeBlockCount--;
            UnblockInput();
        }

        public static void UnblockInput()
        {
            // Because of this early return, timed blocks can only be lifted by the last of their
            // coroutines.
            if (Instance._timeBlockCount > 0)
            {
                return;
            }
            GeneralSettings.IsBlockInput = false;
            Instance._isBlockInput = false;
        }

        /// <summary>
        /// Runs the coroutine on the singleton, so static callers get one, and it stops if that
        /// object is disabled or destroyed.
        /// </summary>
        public static void _StartCoroutine(IEnumerator coroutine)
        {
            Instance.StartCoroutine(coroutine);
        }

        public void Exit()
        {
            Instance.PlaySound(SoundType.UI,"ExitButton");
            YManager.AppTryExit();
        }

        public void PlaySoundWithDelay(SoundType type, string soundName,int sourceIndex ,float delay)
        {
            StartCoroutine(_PlaySoundWithDelay(type,soundName,sourceIndex,delay));
        }

        private IEnumerator _PlaySoundWithDelay(SoundType type, string soundName,int sourceIndex ,float delay)
        {
            yield return new WaitForSeconds(delay);
            PlaySound(type, soundName, sourceIndex);
        }

        public void PlayAndRepeatSound(SoundType type, string soundName,int sourceIndex ,float delay, int repeat)
        {
            StartCoroutine(_PlayAndRepeatSound(type,soundName,sourceIndex,delay,repeat));
        }

        /// <summary>
        /// Plays at once, then once more for each remaining repeat, each after delay seconds in a
        /// new coroutine; repeat 2 plays three times.
        /// </summary>
        private IEnumerator _PlayAndRepeatSound(SoundType type, string soundName,int sourceIndex ,float delay, int repeat)
        {
            PlaySound(type, soundName, sourceIndex);
            if (repeat == 0)
            {
                yield break;
            }

            repeat--;
            yield return new WaitForSeconds(delay);
            StartCoroutine(_PlayAndRepeatSound(type, soundName,sourceIndex, delay, repeat));
        }

        public void PlayUiSound(string soundName)
        {
            SoundManager.Play(SoundType.UI,soundName);
        }
        public void PlayUiSound(string soundName, int sourceIndex)
        {
            SoundManager.Play(SoundType.UI, soundName, sourceIndex);
        }
        public void PlayFarmSound(string soundName)
        {
            SoundManager.Play(SoundType.Farm,soundName);
        }
        
        public void PlayFarmSound(string soundName, int sourceIndex)
        {
            SoundManager.Play(SoundType.Farm, soundName, sourceIndex);
        }


        /// <summary>
        /// SoundManager.Play ignores the index for Background and always uses BackgroundAudio.
        /// </summary>
        public void PlayBackgroundSound(string soundName)
        {
            SoundManager.Play(SoundType.Background, soundName,0);
        }
        /// <summary>
        /// -1 sends the clip to SoundManager's RepeatAudioSource, which StopRepeatSound stops and
        /// clears.
        /// </summary>
        public void PlayRepeatSound(string soundName)
        {
            SoundManager.Play(SoundType.Farm, soundName,-1);
        }
        public void StopRepeatSound()
        {
            SoundManager.Stop(SoundType.Farm, -1);
        }
        /// <summary>
        /// Source 1 lets a second clip play beside the one on source 0; StopSecondSound stops it.
        /// </summary>
        public void PlaySecondSound(string soundName)
        {
            SoundManager.Play(SoundType.Farm, soundName, 1);
        }
        public void PlaySecondSound(SoundType type, string soundName)
        {
            SoundManager.Play(type, soundName, 1);
        }

        public void PlaySound(SoundType type, string soundName, int sourceIndex = 0)
        {
            SoundManager.Play(type, soundName, sourceIndex);
        }

        public void StopSound(SoundType type, int sourceIndex = 0)
        {
            SoundManager.Stop(type,sourceIndex);
        }
        public void StopSecondSound(SoundType type)
        {
            SoundManager.Stop(type,1);
        }
    }
  
}
