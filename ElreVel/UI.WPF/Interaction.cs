using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace ElreVel.UI.WPF.MVVM
{
    /// <summary>
    /// What view models ask of the user interface: dialogs, windows, the cursor and the UI thread.
    /// </summary>
    public interface IInteractionService
    {
        void CursorBusy();
        void CursorNormal();
        void Dispatch(Action action);
        bool ShowConfirmBox(string caption, string message);
        void ShowMessageBox(string caption, string message);
        bool ShowQuestionBox(string caption, string message);
        void ShowViewModelAsWindow(object viewModel);
    }

    /// <summary>
    /// A view model that sets up and closes its own window.
    /// </summary>
    public interface IControlWindow
    {
        WindowSettingsController Controller { get; }
    }

    /// <summary>
    /// The window settings a view model controls; IsDone closes the window.
    /// </summary>
    public class WindowSettingsController : INotifyPropertyChanged
    {
        private bool _isDone;
        private string _title;

        public WindowSettingsController(string title)
        {
            _title = title;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public double Height { get; set; } = double.NaN;
        public double MinHeight { get; set; }
        public double MinWidth { get; set; }
        public ResizeMode ResizeMode { get; set; } = ResizeMode.CanResize;
        public SizeToContent SizeToContent { get; set; } = SizeToContent.WidthAndHeight;
        public double Width { get; set; } = double.NaN;

        public bool IsDone
        {
            get => _isDone;
            set
            {
                _isDone = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsDone)));
            }
        }

        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Title)));
            }
        }
    }

    /// <summary>
    /// Shows view models in windows through the DataTemplates of the application's resources, and
    /// dialogs through MessageBox.
    /// </summary>
    public class TemplatedInteractionService : IInteractionService
    {
        public void CursorBusy()
        {
            Dispatch(() => Mouse.OverrideCursor = Cursors.Wait);
        }

        public void CursorNormal()
        {
            Dispatch(() => Mouse.OverrideCursor = null);
        }

        /// <summary>
        /// Runs the action on the UI thread, or at once where there is no application.
        /// </summary>
        public void Dispatch(Action action)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
                action();
            else
                dispatcher.Invoke(action);
        }

        public bool ShowConfirmBox(string caption, string message)
        {
            return MessageBox.Show(message, caption, MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK;
        }

        public void ShowMessageBox(string caption, string message)
        {
            MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public bool ShowQuestionBox(string caption, string message)
        {
            return MessageBox.Show(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Opens a window whose content is the view model; a view model that controls its window
        /// gives the title and size and closes it through IsDone.
        /// </summary>
        public void ShowViewModelAsWindow(object viewModel)
        {
            Dispatch(() =>
            {
                var window = new Window { Content = viewModel, Owner = Application.Current?.MainWindow, WindowStartupLocation = WindowStartupLocation.CenterOwner };
                if (viewModel is IControlWindow control)
                {
                    var controller = control.Controller;
                    window.SetBinding(Window.TitleProperty, new Binding(nameof(controller.Title)) { Source = controller });
                    window.ResizeMode = controller.ResizeMode;
                    window.SizeToContent = controller.SizeToContent;
                    window.Width = controller.Width;
                    window.Height = controller.Height;
                    window.MinWidth = controller.MinWidth;
                    window.MinHeight = controller.MinHeight;
                    controller.PropertyChanged += (sender, args) =>
                    {
                        if (args.PropertyName == nameof(controller.IsDone) && controller.IsDone)
                            Dispatch(window.Close);
                    };
                }
                window.Show();
            });
        }
    }
}
