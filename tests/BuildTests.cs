/*
 * Checks that a dialog opened with a receiver object passes its answer string to the receiver's
 * confirm handler when OK is clicked and to its cancel handler when Cancel is clicked, and that OK
 * closes the dialog and hides its window.
 */
using RoomHost;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each handler stores the answer it was last given, so the test can tell which one ran and
    /// with what string.
    /// </summary>
    public class DialogReceiver : MonoBehaviour
    {
        public string confirmed, cancelled;
        void OnDialogConfirm(string answer) { confirmed = answer; }
        void OnDialogCancel(string answer) { cancelled = answer; }
    }

    public class BuildTests
    {
        [Fact]
        public void DialogAnswersReachTheirReceiver()
        {
            Game.Start(Game.Settings(server: "http://127.0.0.1:" + ContentServer.FreePort() + "/"));
            var receiver = new GameObject("Receiver").AddComponent<DialogReceiver>();

            UI_Dialog.Open("TITLE", "message", "ANSWER", receiver.gameObject, true);
            Assert.True(UI_Dialog.isopen);
            Game.Run("click DialogOK");
            Assert.Equal("ANSWER", receiver.confirmed);
            Assert.False(UI_Dialog.isopen);
            Assert.False(Game.Active("DialogWindow"));

            UI_Dialog.Open("TITLE", "message", "OTHER", receiver.gameObject, true);
            Game.Run("click DialogCancel");
            Assert.Equal("OTHER", receiver.cancelled);
        }
    }
}
