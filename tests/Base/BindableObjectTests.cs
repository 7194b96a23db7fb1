using System.Collections.Generic;
using MOP;
using Xunit;

namespace VelraTix.Tests.Base
{
    public class BindableObjectTests
    {
        [Fact]
        public void SetterNotifiesOnlyRealChanges()
        {
            MoProgressViewModel progress = new MoProgressViewModel();
            List<string> raised = new List<string>();
            progress.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            progress.Pos = 5.0;
            progress.Pos = 5.0;
            progress.OpText = string.Empty;

            Assert.Equal(new[] { "Pos" }, raised);
        }

        [Fact]
        public void NotifyFromAfterPropertyChangedDoesNotRecurse()
        {
            MoAskDeleteFilesDialogViewModel dialog = new MoAskDeleteFilesDialogViewModel(MoAskDeleteFilesDialogViewModel.EDialogMode.Delete);
            List<string> raised = new List<string>();
            dialog.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            dialog.Notify("Playlists");

            Assert.Equal(new[] { "Playlists", "HasPlaylists" }, raised);
        }
    }
}
