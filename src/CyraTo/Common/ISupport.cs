/*
 * Contract for native UI helpers: a toast, popups with one to three buttons and an exit prompt,
 * with callback methods paired to events.
 */
namespace CyraTo.Common
{
    using System;

    public interface ISupport
    {
        event Action<string> DialogEscape;
        event Action<int, string> DialogClickBut;
        event Action<int> TryQuitApp;

        void ShowToast(int _showTime, string _message);
        /// <summary>
        /// Each popup overload takes a callback params string, and the escape and click callbacks
        /// take one too, so a reply can be matched to its popup.
        /// </summary>
        void ShowPopups(string _callBackParams, string _title, string _mess, string _butYes);
        void ShowPopups(string _callBackParams, string _title, string _mess, string _butYes, string _butNo);
        void ShowPopups(string _callBackParams, string _title, string _mess, string _butYes, string _butNo, string _butLaiter);
        void ShowAppTryExit(int _language);

        void OnDialogEscape(string _callBackParams);
        void OnDialogClickBut(int _butIndex, string _callBackParams);
        void OnAppTryExit(int _result);
    }
}
