// Stand-in for Acr.UserDialogs: the dialog calls MELRATOR makes. Showing dialogs is the platform's
// part, so the phone stand-in sets Instance to its own implementation, as an app's start-up code
// does on a phone.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public enum MaskType { None, Clear, Black, Gradient }

    public class ConfirmConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; } = "Ok";
        public string CancelText { get; set; } = "Cancel";
    }

    public interface IProgressDialog
    {
        bool IsShowing { get; }
        void Show();
        void Hide();
    }

    public interface IUserDialogs
    {
        void ShowLoading(string title = null, MaskType? maskType = null);
        void HideLoading();
        IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null);
        Task<bool> ConfirmAsync(ConfirmConfig config, CancellationToken? cancelToken = null);
    }

    public static class UserDialogs
    {
        static IUserDialogs _instance;

        public static IUserDialogs Instance
        {
            get => _instance ?? throw new InvalidOperationException("UserDialogs has not been set up by the platform.");
            set => _instance = value;
        }
    }
}
