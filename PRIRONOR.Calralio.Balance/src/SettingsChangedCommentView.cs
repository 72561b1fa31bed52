/*
 * Code-behind for a view where a comment on changed settings is typed.
 */
using System.Windows;
using System.Windows.Controls;

using Prism.Commands;
using Prism.Interactivity.InteractionRequest;

namespace PRIRONOR.Calralio.Balance
{
    /// <summary>
    /// Handle settings changed confirmation.
    /// </summary>
    public partial class SettingsChangedCommentView : UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SettingsChangedCommentView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // On load, focus goes to the comment box and the caret moves past any prefilled text,
            // so typing appends.
            this.CommentBox.Focus();
            this.CommentBox.CaretIndex = this.CommentBox.Text.Length;
        }
    }
}
