/*
 * Tests MessagingAppNotifier end to end against a local HTTP listener. Each test instance points
 * the global EditorDataPath at a fresh temp folder and starts an HttpListener on a free loopback
 * port; WriteSettings then writes slack.json naming that listener as the hook. The notifier shows
 * a modal dialog, so NotifyAnswered runs Notify on a new STA thread, where a WinForms timer finds
 * the dialog, fills it in, and sends or closes it. The test then reads the request the listener
 * caught and parses its JSON body, and Dispose restores the data path and removes the folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;
using AlnoTix;
using MessagePlugin;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Editor.Tests
{
    /// <summary>
    /// Posts a message through MessagingAppNotifier to a chat hook that slack.json in the editor
    /// data folder names; the hook is an HttpListener on this machine.
    /// </summary>
    public class MessagingAppNotifierTests : IDisposable
    {
        /// <summary>
        /// This per-test folder becomes EditorDataPath, and the notifier's Init reads slack.json
        /// from it.
        /// </summary>
        readonly string m_DataPath;
        /// <summary>
        /// Saved so that Dispose can put back the process-wide ToolFramework setting that other
        /// tests also use.
        /// </summary>
        readonly string m_OldDataPath;
        readonly HttpListener m_Listener = new HttpListener();
        /// <summary>
        /// The listener's prefix, also written into slack.json as the hook URL. HttpListener
        /// requires a prefix to end with a slash.
        /// </summary>
        readonly string m_Url;

        public MessagingAppNotifierTests()
        {
            m_DataPath = Path.Combine(Path.GetTempPath(), "notify-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_DataPath);
            m_OldDataPath = ToolFramework.Instance.EditorDataPath;
            ToolFramework.Instance.EditorDataPath = m_DataPath;

            // A free port: bind one, read it back, release it for the listener.
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            // Binding port 0 lets the operating system choose a free port, which is read back from
            // LocalEndpoint.
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            m_Url = "http://127.0.0.1:" + port + "/hook/";
            m_Listener.Prefixes.Add(m_Url);
            // Started in the constructor, so the listener is already accepting before any test
            // calls Notify.
            m_Listener.Start();
        }

        public void Dispose()
        {
            // Closing the listener first releases its prefix, then the global path is restored and
            // the folder removed.
            m_Listener.Close();
            ToolFramework.Instance.EditorDataPath = m_OldDataPath;
            Directory.Delete(m_DataPath, true);
        }

        void WriteSettings()
        {
            // There are two rooms, each with a display name and an id. The dialog picks a room by
            // name and the post carries its id, so "Level design" is posted as "C02".
            File.WriteAllText(Path.Combine(m_DataPath, "slack.json"),
                "{ \"Url\": \"" + m_Url + "\", \"Rooms\": [ { \"Name\": \"Tools\", \"Id\": \"C01\" }, { \"Name\": \"Level design\", \"Id\": \"C02\" } ] }");
        }

        /// <summary>
        /// Answers the modal dialog once it shows: writes the text if one is given, picks the room
        /// and sends, or cancels.
        /// </summary>
        static Timer AnswerDialog(string room, bool send, string text)
        {
            // A WinForms Timer ticks on the thread that created it, here the notifier thread. Its
            // 50 ms ticks are therefore handled by the modal dialog's own message loop while
            // Notify blocks.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // An earlier dialog stays listed after it closed, and a click before the dialog
                // shows is lost: only the showing one is answered.
                NotifyMessagingAppForm form = Application.OpenForms.OfType<NotifyMessagingAppForm>()
                    .LastOrDefault(f => f.Visible && ((Control)f.AcceptButton).CanSelect);
                // No dialog is showing yet, so the handler waits for the next tick.
                if (form == null)
                    return;
                // The timer is stopped before acting, so a later tick cannot answer again while
                // the dialog closes.
                timer.Stop();
                // A null text leaves the dialog's own message, which the first test shows is the
                // item's Message.
                if (text != null)
                    form.Control.MessageText = text;
                form.Control.SelectedRoom = room;
                // PerformClick on the accept button sends the message. Close cancels it, and
                // Notify then returns false, as the cancel test expects.
                if (send)
                    ((Button)form.AcceptButton).PerformClick();
                else
                    form.Close();
            };
            timer.Start();
            return timer;
        }

        /// <summary>
        /// Notifies on a thread of its own, whose message loop no other test has touched, and
        /// answers the dialog there.
        /// </summary>
        static bool NotifyAnswered(MessagingAppNotifier notifier, MessageItem item, string room, bool send, string text = null)
        {
            bool sent = false;
            // The thread's lambda sets sent, and Join completes before it is read, so the caller
            // sees the final value.
            var thread = new System.Threading.Thread(() =>
            {
                // Disposing the timer when Notify returns stops it even if no dialog ever showed.
                using (AnswerDialog(room, send, text))
                    sent = notifier.Notify(item);
            });
            // WinForms dialogs need a single-threaded apartment, which must be set before Start.
            thread.SetApartmentState(System.Threading.ApartmentState.STA);
            thread.Start();
            thread.Join();
            return sent;
        }

        [Fact]
        public void NotifyPostsTheMessageToTheChosenRoom()
        {
            WriteSettings();
            var notifier = new MessagingAppNotifier();
            Assert.True(notifier.Init());

            // The receive is started before Notify, so the request is caught whenever it arrives;
            // Wait(10000) limits the wait to 10 s.
            Task<HttpListenerContext> request = m_Listener.GetContextAsync();
            var item = new MessageItem { Type = EMessageType.Error, Category = EMessageCategory.Art, Message = "Texture \"rock\" missing", ExtraInfo = "a < b" };

            bool sent = NotifyAnswered(notifier, item, "Level design", true);

            Assert.True(sent);
            Assert.True(request.Wait(10000));
            HttpListenerContext context = request.Result;
            string body;
            using (var reader = new StreamReader(context.Request.InputStream))
                body = reader.ReadToEnd();
            // Closing the response completes the HTTP exchange for the notifier.
            context.Response.Close();

            Assert.Equal("POST", context.Request.HttpMethod);
            JObject json = JObject.Parse(body);
            Assert.Equal("C02", (string)json["channel"]);
            JObject attachment = (JObject)json["attachments"][0];
            // An Error item is posted with the attachment colour ff0000.
            Assert.Equal("ff0000", (string)attachment["color"]);
            // The fields come in this order: the message, then the type name, then the extra info.
            Assert.Equal("Texture \"rock\" missing", (string)attachment["fields"][0]["value"]);
            Assert.Equal("Error", (string)attachment["fields"][1]["value"]);
            // Extra info is HTML-escaped, so "<" becomes "&lt;", while the quotes in the message
            // pass through unchanged.
            Assert.Equal("a &lt; b", (string)attachment["fields"][2]["value"]);
        }

        [Fact]
        public void NotifyPostsTheTextTheUserWroteInTheDialog()
        {
            WriteSettings();
            var notifier = new MessagingAppNotifier();
            Assert.True(notifier.Init());

            Task<HttpListenerContext> request = m_Listener.GetContextAsync();
            // The text typed in the dialog replaces the item's message in the first field.
            Assert.True(NotifyAnswered(notifier, new MessageItem { Message = "Texture missing" }, "Tools", true, "Rock texture missing in Act 1"));

            Assert.True(request.Wait(10000));
            string body;
            using (var reader = new StreamReader(request.Result.Request.InputStream))
                body = reader.ReadToEnd();
            request.Result.Response.Close();
            Assert.Equal("Rock texture missing in Act 1", (string)JObject.Parse(body)["attachments"][0]["fields"][0]["value"]);
        }

        [Fact]
        public void NothingIsSentWithoutSettingsOrWhenTheDialogIsCancelled()
        {
            var notifier = new MessagingAppNotifier();
            // The fresh folder has no slack.json, so Init fails and Notify returns false without a
            // dialog; no timer is running here to answer one.
            Assert.False(notifier.Init());
            Assert.False(notifier.Notify(new MessageItem { Message = "x" }));

            WriteSettings();
            Assert.True(notifier.Init());
            Task<HttpListenerContext> request = m_Listener.GetContextAsync();
            Assert.False(NotifyAnswered(notifier, new MessageItem { Message = "x" }, "Tools", false));
            // No request within 300 ms shows that the cancelled dialog posted nothing.
            Assert.False(request.Wait(300));
        }
    }
}
