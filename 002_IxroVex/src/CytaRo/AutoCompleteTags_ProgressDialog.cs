using System;
using System.Windows.Controls;
using AutoTagging;
using IxroVex;

namespace CytaRo
{
    /// <summary>
    /// Runs the autotagger while a progress dialog is open; Stop cancels it. Returns when the
    /// autotagger's worker has ended.
    /// </summary>
    public class AutoCompleteTags_ProgressDialog
    {
        public static ProgressDialogResultType launchProgressDialog(AutoCompleteTags_ProgressDialog_DataModel dm, IMoAutotagger autotagger)
        {
            bool stopped = false;
            bool ended = false;
            PlainDialog dialog = new PlainDialog("Completing tags", null);
            TextBlock file = dialog.Add(null, new TextBlock() { DataContext = dm });
            file.SetBinding(TextBlock.TextProperty, "CurrentFile");
            dialog.Add(null, new ProgressBar() { IsIndeterminate = true, Height = 16 });
            Button stop = dialog.Add(null, new Button() { Content = "Stop", HorizontalAlignment = System.Windows.HorizontalAlignment.Right, MinWidth = 80, Margin = new System.Windows.Thickness(0, 8, 0, 0) });
            stop.Click += (s, e) => { stopped = true; dm.setUserStoppedProcess(); stop.IsEnabled = false; autotagger.cancelAutotagger(); };
            // The window closes only when the worker has ended; closing it asks the worker to stop.
            dialog.Closing += (s, e) =>
            {
                if (!ended)
                {
                    e.Cancel = true;
                    stop.RaiseEvent(new System.Windows.RoutedEventArgs(Button.ClickEvent));
                }
            };
            dialog.Loaded += (s, e) => autotagger.startAutotaggerWorkerThread(() =>
                dialog.Dispatcher.BeginInvoke(new Action(() => { ended = true; dialog.Close(); })));
            dialog.ShowDialog();
            return stopped ? ProgressDialogResultType.Stopped : ProgressDialogResultType.Finished;
        }
    }
}
