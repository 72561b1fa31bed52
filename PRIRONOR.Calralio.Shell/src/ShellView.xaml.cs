/*
 * Code-behind for the main shell window, bound to the ShellViewModel passed in by the caller. It
 * hands window closing to the view model. It switches the search box between an instruction
 * placeholder and a result list as focus comes and goes. It tracks key presses to catch a Ctrl, S,
 * Z sequence that starts a terminal tool.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PRIRONOR.Calralio.Logging;

namespace PRIRONOR.Calralio.Shell
{
    internal partial class ShellView : Window
    {
        private readonly ShellViewModel _viewModel;
        private bool _ctrlKeyDown;
        private bool _sKeyDown;

        public ShellView(ShellViewModel viewModel)
        {
            _viewModel = viewModel;
            Closing += viewModel.OnWindowClosing;
            DataContext = viewModel;
        }

        private void UIElement_OnLostFocus(object sender, RoutedEventArgs e)
        {
            SearchResults.Visibility = Visibility.Collapsed;
            SearchTextInstruction.Visibility = Visibility.Visible;
            // A transparent foreground hides any typed text left over while the placeholder shows.
            SearchText.Foreground = System.Windows.Media.Brushes.Transparent;
        }

        private void UIElement_OnGotFocus(object sender, RoutedEventArgs e)
        {
            // Gaining focus clears the old query, so each search starts empty.
            SearchText.Text = "";
            SearchText.Foreground = System.Windows.Media.Brushes.White;

            SearchTextInstruction.Visibility = Visibility.Collapsed;
            SearchResults.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Only left Ctrl counts. Ctrl, then S, then Z must be pressed with none released in
        /// between, because any key release clears both flags.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.LeftCtrl)
            {
                _ctrlKeyDown = true;
            }
            else if (e.Key == Key.S && _ctrlKeyDown)
            {
                _sKeyDown = true;
            }
            else if (e.Key == Key.Z && _sKeyDown && _ctrlKeyDown)
            {
                _viewModel.StartTerminalTool();
            }
        }

        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            _ctrlKeyDown = false;
            _sKeyDown = false;
        }
    }
}
