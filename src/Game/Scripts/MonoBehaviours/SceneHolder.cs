/*
 * Drives the flow between the start screen, the menu scene and the level scenes. Each
 * SceneHolderItem pairs a shop type with a scene object and its character, and CurrentScene
 * together with _currentIndex tracks the chosen one. Screen-changing handlers check and set the
 * global input block, switch objects inside a Fade callback and release input at its end, while
 * LevelDone plays a timed reward sequence before moving to the next scene. Awake also loads saved
 * coins into ShopManager.
 */
namespace Game.Scripts.MonoBehaviours
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using Debug = UnityEngine.Debug;
    using Random = UnityEngine.Random;
    using Vector3 = UnityEngine.Vector3;

    [Serializable]
    public class SceneHolderItem
    {
        
        public ShopItemType Type;
        public GameObject Scene;
        public Character Character;

        /// <summary>
        /// Integer Random.Range excludes the upper bound, so the reward is 5 to 10 coins.
        /// </summary>
        public int GetReward()
        {
            return Random.Range(5, 11);
        }
    }

    public class SceneHolder : MonoBehaviour
    {
        [Header("*********ALL Starts From here*********")]
        [Header("Buttons")]
        public AnimationCurveBehaviour PlayButton;
        public Animator PlayButtonAnimator;
        public AnimationCurveBehaviour ReturnToStartButton;
        public AnimationCurveBehaviour ShopButton;
        public AnimationCurveBehaviour RightButtons;
        public AnimationCurveBehaviour LeftButtons;
        public AnimationCurveBehaviour SceneCoins;

        public ShopManager ShopManager;
        public MenuBasket Basket;
        public FarmManager FarmManager;

        public Fade Fade;
        
        public List<SceneHolderItem> Scenes;

        [Space(30)]
        public CameraManager CameraManager;
        public GameObject ReturnButton;
        public GameObject MainScene;

        public GameObject StartSceneButton;
        public bool IsRandomScene;
        public int LoadSceneIndex;

        public Transform CoinsMovePosition;

        
        public SceneHolderItem CurrentScene
        {
            get { return _currentScene; }
            set { _currentScene = value; }
        }
        

        /// <summary>
        /// Set only by OpenScene(ShopItemType); OpenScene(int) hides it inside the fade.
        /// </summary>
        private SceneHolderItem _currentScene;
        private SceneHolderItem _previousScene;

        private int _currentIndex;

        public bool IsMenuScene = false;

        public AnimationCurveBehaviour Coin;
        
        
        
        /// <summary>
        /// Picks the starting scene in Awake, so CurrentScene is set before any Start runs.
        /// LoadSceneIndex must lie within Scenes unless IsRandomScene replaces it.
        /// </summary>
        private void Awake()
        {
            if (IsRandomScene)
            {
                LoadSceneIndex = Random.Range(0, Scenes.Count);
            }
            SetSceneByIndex();
            
            // Saved coins come from the PlayerPrefs key Coins, 0 if absent, and reach ShopManager
            // before it is hidden and its display refreshed.
            ShopManager.CurrentCoins = PlayerPrefs.GetInt("Coins", 0);
            ShopManager.gameObject.SetActive(false);
            ShopManager.UpdateCoins();
        }
        private void Start()
        {
            GameManager.Instance.PlaySound(SoundType.Background,"StartScene");

            // The purchase bridge and YFirebase start only when YManager.Create returns true.
            if (YManager.Create())
            {
                YPurchaseBridge.Create();
                YFirebase.Init();
            }
        }
            public void SetSceneByIndex()
        {
            _currentIndex = LoadSceneIndex;
            CurrentScene = Scenes[LoadSceneIndex];
        }

        /// <summary>
        /// Does nothing before a scene is chosen; otherwise it moves the current character with
        /// NextLevel.
        /// </summary>
        public void ActivateCharacter()
        {
            if (CurrentScene == null) return;
            CurrentScene.Character.Move(CharacterMove.NextLevel);
        }

        public void SetRandomScene()
        {
            // Can repeat the current scene; integer Range gives 0 to Count - 1.
            int randomIndex = Random.Range(0, Scenes.Count);
            _currentIndex = randomIndex;
            CurrentScene = Scenes[_currentIndex];
        }

        /// <summary>
        /// Wraps around: with three scenes, index 2 goes to 0. The new scene's character gets its
        /// NextLevel move right away.
        /// </summary>
        public void SetNextScene()
        {
            _currentIndex++;
            if (_currentIndex >= Scenes.Count)
            {
                _currentIndex = 0;
            }

            CurrentScene = Scenes[_currentIndex];
            Debug.Log($"Set scene {CurrentScene.Scene.name}");
            ActivateCharacter();
        }

        public void OpenScene()
        {
            OpenScene(_currentIndex);
        }

        public void OpenScene(ShopItemType type)
        {
            ShopManager.Close();
            // Close blocks input, which OpenScene(int) below would otherwise take for a click in
            // progress and refuse.
            GameManager.UnblockInput();
            SceneHolderItem itemType = Scenes.FirstOrDefault(x => x.Type == type);
            // An unmatched type gives a null item and index -1, which OpenScene(int) logs and skips.
            int index = Scenes.IndexOf(itemType);

            _currentIndex = index;
            // The scene being left is kept so OpenScene(int) can hide it inside the fade.
            _previousScene = CurrentScene;
            CurrentScene = itemType;
            OpenScene(_currentIndex);
        }

        /// <summary>
        /// Input stays blocked through the fade, which has no end callback, and on into _LevelDone.
        /// </summary>
        public void LevelDone()
        {
            GameManager.BlockInput();
            StartCoroutine(Fade.BeginFade(() =>
            {
                StartCoroutine(_LevelDone());
            },null));
        }

        /// <summary>
        /// The waits total about 8.89 seconds. The 8-second timed block frees input on its own at 8
        /// seconds, and the final UnblockInput follows the last wait.
        /// </summary>
        private IEnumerator _LevelDone()
        {
            print("Reklama");
            GameManager.BlockInputForTime(8);

            OpenMainScene();
            ActivateCharacter();

            ReturnToStartButton.StartAnimate();
            ShopButton.StartAnimate();
            SceneCoins.Revert();

            yield return new WaitForSeconds(1.5f);
            Basket.SetItem(CurrentScene.Type);
            Basket.gameObject.SetActive(true);

            // The basket is reparented under the basket point's parent and moved to that point's
            // world position.
            Transform currentBasketPosition = CurrentScene.Character.BasketPosition;
            Basket.SetParent(currentBasketPosition.parent);
            Basket.StartMove(currentBasketPosition.position.x, currentBasketPosition.position.y, currentBasketPosition.position.z);
            GameManager.Instance.PlayFarmSound("BasketLeft",2);
            
            yield return new WaitForSeconds(1.5f);

            // Three coins fly from the character half a second apart; the reward is added once
            // after them and is not tied to the coin count.
            var charPos = CurrentScene.Character.Transform.position;
            SpawnCoin(charPos);
            yield return new WaitForSeconds(0.5f);
            GameManager.Instance.PlayFarmSound("GainCoins",3);
            SpawnCoin(charPos);
            yield return new WaitForSeconds(0.5f);
            GameManager.Instance.PlayFarmSound("GainCoins",3);
            SpawnCoin(charPos);
            yield return new WaitForSeconds(0.5f);
            GameManager.Instance.PlayFarmSound("GainCoins",3);

            ShopManager.AddCoins(CurrentScene.GetReward());
            CurrentScene.Character.HideCloud();
            yield return new WaitForSeconds(2f);
            CurrentScene.Character.Move(CharacterMove.End);

            yield return new WaitForSeconds(1.5f);
            // The buttons that came in at the start of _LevelDone are reverted 1.5 seconds after
            // the character's End move.
            ReturnToStartButton.Revert();
            ShopButton.Revert();

            yield return new WaitForSeconds(0.89f);
            Basket.ResetToDefault();
            // SetNextScene runs last, so every step above still works on the finished level.
            SetNextScene();
            GameManager.UnblockInput();
        }

        /// <summary>
        /// Each coin starts 0.3 above the character at z -6 and travels to CoinsMovePosition over
        /// one second, the same second after which it is destroyed.
        /// </summary>
        private void SpawnCoin(Vector3 position)
        {
            var obj = Instantiate(Coin, position, Quaternion.identity);
            obj.gameObject.SetActive(true);
            obj.Origin = new Vector3(position.x, position.y + 0.3f, -6);
            obj.Target = CoinsMovePosition.position;
            Destroy(obj.gameObject, 1f);
            obj.Duration = 1f;
            obj.StartAnimate();
        }

        /// <summary>
        /// Only switches objects, camera and sounds; the input block is left to its callers.
        /// </summary>
        public void OpenMainScene()
        {
            IsMenuScene = true;
            CameraManager.SetMenuCamera();
            CurrentScene.Scene.gameObject.SetActive(false);
            ReturnButton.SetActive(false);
            MainScene.SetActive(true);
            GameManager.Instance.StopSecondSound(SoundType.UI);
            GameManager.Instance.PlaySecondSound(SoundType.UI,"SingingBirds");

            GameManager.Instance.PlaySound(SoundType.Background,"GameChooseMenu");
            GameManager.Instance.StopRepeatSound();
        }

        /// <summary>
        /// The scene switch happens in the fade's first callback, while the sound calls below run
        /// as soon as the fade is started. A call made before the end callback is ignored because
        /// input is blocked here.
        /// </summary>
        public void OpenScene(int index)
        {
            if (GeneralSettings.IsBlockInput)
            {
                return;
            }

            GameManager.BlockInput();
            IsMenuScene = false;
            StartCoroutine( Fade.BeginFade(() =>
            {
                if (_previousScene != null)
                {
                    _previousScene.Scene.gameObject.SetActive(false);
                }

                CameraManager.SetSceneCamera();

                // An index outside the list is logged and skipped. Input is still released by the
                // end callback.
                if (index < 0 || index >= Scenes.Count)
                {
                    Debug.LogError($"Scene with {index} index not exist");
                    return;
                }

                YManager.InterstitialShow();
                _currentIndex = index;
                SceneHolderItem holder = Scenes[_currentIndex];
                holder.Scene.SetActive(true);
                MainScene.SetActive(false);
                ReturnButton.SetActive(true);

            }, GameManager.UnblockInput));

            GameManager.Instance.StopSecondSound(SoundType.UI);
            GameManager.Instance.StopSound(SoundType.Background,0);
            // SoundType.Random ignores the name and plays a random clip on the background source.
            GameManager.Instance.PlaySound(SoundType.Random,string.Empty);
        }


        /// <summary>
        /// Leaving a level goes to the menu with the next scene selected, not the one just played.
        /// </summary>
        public void OnReturnClick()
        {
            if (GeneralSettings.IsBlockInput)
            {
                return;
            }                       
            
            GameManager.BlockInput();
            GameManager.Instance.PlaySound(SoundType.UI, "BackButton");
            StartCoroutine( Fade.BeginFade(() =>
            {
                YManager.InterstitialShow();
                ReturnButton.SetActive(false);
                CurrentScene.Scene.gameObject.SetActive(false);
                CurrentScene.Character.Move(CharacterMove.Start);
                CurrentScene.Character.gameObject.SetActive(false);
                // SetNextScene comes before OpenMainScene, so OpenMainScene hides the next scene's
                // object, and the new character is shown before the NextLevel move in the end
                // callback.
                SetNextScene();
                OpenMainScene();

                CurrentScene.Character.gameObject.SetActive(true);
            },
            () =>
            {
                CurrentScene.Character.Move(CharacterMove.NextLevel);
                GameManager.UnblockInput();
            }));
        }
        
        public void OnPlayClick()
        {
            if (GeneralSettings.IsBlockInput)
            {
                return;
            }

            GameManager.BlockInput();
            StartCoroutine(_OnPlayClick());
        }

        /// <summary>
        /// The 0.8 and 0.4 second waits let the button sound and then the button animations start
        /// before the fade; IsMenuScene is set before any of it.
        /// </summary>
        private IEnumerator _OnPlayClick()
        {
            IsMenuScene = true;

            GameManager.Instance.PlaySound(SoundType.UI, "EnterButton");
            
            yield return new WaitForSeconds(0.8f);

            LeftButtons.StartAnimate();
            RightButtons.StartAnimate();
            PlayButton.StartAnimate();

            yield return new WaitForSeconds(0.4f);

            // Inside the fade the camera goes to the menu view, and ReturnToStartButton,
            // ShopButton and SceneCoins are reverted.
            StartCoroutine(Fade.BeginFade(() =>
            {
                YManager.InterstitialShow();
                CurrentScene.Character.Move(CharacterMove.NextLevel);
                CameraManager.SetMenuCamera();
                ReturnToStartButton.Revert();
                ShopButton.Revert();
                SceneCoins.Revert();

                GameManager.Instance.PlaySecondSound(SoundType.UI,"SingingBirds");
                GameManager.Instance.PlaySound(SoundType.Background,"GameChooseMenu");

            }, GameManager.UnblockInput));
        }

        /// <summary>
        /// Called by FarmManager inside its store fade; OnCloseShop shows the same three objects
        /// again.
        /// </summary>
        public void OnShopButtonClick()
        {
            CurrentScene.Character.gameObject.SetActive(false);
            Basket.transform.parent.gameObject.SetActive(false);
            StartSceneButton.SetActive(false);
        }

        public void OnCloseShop()
        {
            CurrentScene.Character.gameObject.SetActive(true);
            Basket.transform.parent.gameObject.SetActive(true);
            StartSceneButton.SetActive(true);
        }
        /// <summary>
        /// Here the button animations and shop closing run before the fade, and
        /// FarmManager.HideStoreMode inside it starts a second fade with its own end callback.
        /// </summary>
        public void OnReturnToStartClick()
        {
            if (GeneralSettings.IsBlockInput)
            {
                return;
            }
            
            GameManager.BlockInput();
            GameManager.Instance.PlaySound(SoundType.UI, "BackButton");

            ReturnToStartButton.StartAnimate();
            ShopButton.StartAnimate();
            SceneCoins.StartAnimate();
            ShopManager.CloseBuyCoinsScreen();
            ShopManager.Close();

            StartCoroutine(Fade.BeginFade(() =>
            {
                print("Reklama");
                YManager.InterstitialShow();
                FarmManager.HideStoreMode();

                CameraManager.SetSceneCamera();

                LeftButtons.Revert();
                RightButtons.Revert();
                PlayButton.Revert();
                // The play button animator is turned back on when the start screen returns.
                PlayButtonAnimator.enabled = true;

                GameManager.Instance.StopSecondSound(SoundType.UI);
                GameManager.Instance.PlaySound(SoundType.Background,"StartScene");

            }, GameManager.UnblockInput));
        }

       

        public void OnValidate()
        {
        }
    }
}
