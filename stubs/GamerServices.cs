// Stand-in for Microsoft.Xna.Framework.GamerServices, the phone's own system UI, which MonoGame
// does not have. A message box is written to standard output and answered at once with its focus
// button, as a user taking the default would.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon
    {
        None,
    }

    public static class Guide
    {
        public static bool IsScreenSaverEnabled { get; set; }

        public static bool IsVisible
        {
            get { return false; }
        }

        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            Console.WriteLine("MessageBox: " + title + ": " + text + " [" + string.Join("] [", buttons) + "]");
            TaskCompletionSource<int?> result = new TaskCompletionSource<int?>(state);
            result.SetResult(focusButton);
            if (callback != null)
            {
                callback(result.Task);
            }
            return result.Task;
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return ((Task<int?>)result).Result;
        }
    }
}
