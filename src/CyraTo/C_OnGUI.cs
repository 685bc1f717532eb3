/*
 * Draws an IMGUI test panel in which each button calls one YManager feature: rating, the site,
 * more games, a toast, banner show, hide, background, colour and gravity, interstitial and
 * rewarded ads, popups and the exit prompt. Start sizes the grid cells and calls YManager.Create
 * before any button is drawn. The rewarded button names methodCallback, which logs the result it
 * receives.
 */
using UnityEngine;
using CyraTo;

namespace CyraTo
{
    public class C_OnGUI : MonoBehaviour
    {
        private int m_width;
        private int m_height;
        private int m_widthSpace;
        private int m_heightSpace;
        private bool m_isBannerBackgraund;

        private void Start()
        {
            // The screen is split into a 6 by 6 grid, and integer division truncates. At 1920x1080
            // each cell is 320x180, so the Gravity button (column 1, row 5) sits at (320, 900).
            // Sizes are read only here, so a later resolution or orientation change keeps the old
            // grid.
            m_width = Screen.width / 6;
            m_height = Screen.height / 6;
            YManager.Create();
        }

        /// <summary>
        /// Runs for each IMGUI event, and GUI.Button returns true only for the event that completes
        /// a click, so each action fires once per press. Each position is the column and row number
        /// times the cell size.
        /// </summary>
        private void OnGUI()
        {
            if (GUI.Button(new Rect(0, m_height, m_width, m_height), "Rate"))
            {
                YManager.RateApp();
            }
            if (GUI.Button(new Rect(0, m_height * 2, m_width, m_height), "Site"))
            {
                YManager.OpenSite();
            }
            if (GUI.Button(new Rect(0, m_height * 3, m_width, m_height), "MoreGames"))
            {
                YManager.MoreGames();
            }
            if (GUI.Button(new Rect(0, m_height * 4, m_width, m_height), "Toast"))
            {
                YManager.ToastShow(1, "Toast test");
            }
            if (GUI.Button(new Rect(m_width, m_height, m_width, m_height), "b_Show"))
            {
                YManager.BannerShow();
            }
            if (GUI.Button(new Rect(m_width, m_height * 2, m_width, m_height), "b_Hide"))
            {
                YManager.BannerHide();
            }
            if (GUI.Button(new Rect(m_width, m_height * 3, m_width, m_height), "setBg"))
            {
                // The flag starts false, so the first press sends true and each later press flips
                // it.
                m_isBannerBackgraund = !m_isBannerBackgraund;
                YManager.BannerSetBackground(m_isBannerBackgraund);
            }
            if (GUI.Button(new Rect(m_width, m_height * 4, m_width, m_height), "SetBgColor"))
            {
                // Random.Range with int arguments excludes the maximum, giving 0 to 4: 0 red, 1
                // green, 2 blue, 3 gray, 4 yellow.
                int _rnd = Random.Range(0, 5);
                YManager.BannerSetBackgroundColor((_rnd == 0) ? Color.red : (_rnd == 1) ? Color.green : (_rnd == 2) ? Color.blue : (_rnd == 3) ? Color.gray : Color.yellow);
            }
            if (GUI.Button(new Rect(m_width, m_height * 5, m_width, m_height), "Gravity"))
            {
                YManager.BannerSetGravity((YManager.BannerGravity)Random.Range(0, 7));
            }

            if (GUI.Button(new Rect(m_width * 2, m_height, m_width, m_height), "i_Show"))
            {
                YManager.InterstitialShow();
            }

            if (GUI.Button(new Rect(m_width * 3, m_height, m_width, m_height), "r_Show"))
            {
                // The callback's method name is passed as text, so renaming methodCallback breaks
                // this link.
                YManager.RewardShow(this.gameObject, "methodCallback", "rewardKeyTest", "rewardValueTest");
            }

            if (GUI.Button(new Rect(m_width * 5, m_height * 0, m_width, m_height), "popups_1"))
            {
                YManager.PopupsShow("Test popup", "title", "mess", "ok");
            }
            if (GUI.Button(new Rect(m_width * 5, m_height * 1, m_width, m_height), "popups_2"))
            {
                YManager.PopupsShow("Test popup", "title", "mess", "ok", "cancel");
            }
            if (GUI.Button(new Rect(m_width * 5, m_height * 2, m_width, m_height), "popups_3"))
            {
                YManager.PopupsShow("Test popup", "title", "mess", "ok", "cancel", "laiter");
            }
            if (GUI.Button(new Rect(m_width * 5, m_height * 3, m_width, m_height), "popups _tryA"))
            {
                YManager.AppTryExit();
            }
        }

        /// <summary>
        /// bool.Parse throws unless _data[0] reads as a bool, and an array shorter than three
        /// entries throws on indexing.
        /// </summary>
        public void methodCallback(object[] _data)
        {
            if (bool.Parse(_data[0].ToString())) //завершили показ
            {
                Debug.Log("REWARDED FINISH -> key=" + _data[1] + " value=" + _data[2]);
            }
            else
            {
                Debug.Log("NOT SHOW REWARDED -> key=" + _data[1] + " value=" + _data[2]);
            }
        }
    }
}
