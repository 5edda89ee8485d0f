/*
 * Drives the SelectQuanMethod dialog through an open, a close and a failed open, checking its
 * status, button caption and record count, and capturing Trace output from the first open.
 */
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using CompoundDatabaseClassLibrary;
using Xunit;

namespace QuantifyClassLibrary.Tests
{
    public class SelectQuanMethodTests
    {
        [Fact]
        public void OpenButton_OpensAndClosesTheTypedMethodFile()
        {
            string folder = TestData.NewFolder();
            string file = TestData.WriteMethod(folder, "method.mdb", "Name=A\nCalRef=7", "Name=B\nCalRef=8", "Name=C\nCalRef=9");
            // Trace listeners are process-wide, so this listener is attached only around the first
            // open and removed before asserting.
            StringWriter trace = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(trace);
            Trace.Listeners.Add(listener);
            using (SelectQuanMethod form = new SelectQuanMethod(null, null, CompoundDatabase.TransMode.Import))
            {
                form.Show();
                Control Find(string name) => form.Controls.Find(name, true)[0];
                Button openClose = (Button)Find("openClose");

                Find("methodFile").Text = file;
                openClose.PerformClick();
                Trace.Listeners.Remove(listener);
                listener.Flush();
                Assert.Equal(new[] { "Open", "Close", "3" }, new[] { Find("status").Text, openClose.Text, Find("numRecords").Text });
                // The first open traced each record's CalRef on its own line in file order;
                // carriage returns are stripped so any WriteLine newline matches.
                Assert.Equal("7\n8\n9\n", trace.ToString().Replace("\r", ""));

                openClose.PerformClick();
                Assert.Equal(new[] { "Closed", "Open", "0" }, new[] { Find("status").Text, openClose.Text, Find("numRecords").Text });

                // Clicking with a path that does not exist must leave the dialog closed.
                Find("methodFile").Text = Path.Combine(folder, "missing.mdb");
                openClose.PerformClick();
                Assert.Equal("Closed", Find("status").Text);
            }
        }
    }
}
