/*
 * Drives the job event window through its starter. Toggling opens and hides the window, reported
 * events appear in its single list box, and a reopened window returns to where the last one was
 * closed.
 */
using System.Linq;
using System.Windows.Forms;
using TORBENIX.AppLogic;
using TORBENIX.Function;
using Xunit;

namespace TORBENIX.Tests.Function
{
    public class JobFormsTests
    {
        private static ListBox List(Form form)
        {
            // Single throws unless the form holds exactly one ListBox.
            return form.Controls.OfType<ListBox>().Single();
        }

        [Fact]
        public void StarterOpensTheEventWindowWhichListsEachReportedEventAndClosesIt()
        {
            JobEventsFormStarter.ToggleWindow();
            var form = JobEventsForm.last_window;
            Assert.True(form.Visible);
            JobEvents.Report("something else");
            JobEvents.Report(JobEvents.NewEvent);
            JobEvents.Report(JobEvents.NewEvent);

            // Of the three reports, only the two NewEvent ones are listed. The list is polled for
            // up to 2 s while Windows messages are pumped.
            Assert.True(WinFormsPump.Until(() => List(form).Items.Count == 2, 2000));
            Assert.Equal("new incoming message", List(form).Items[0]);

            JobEventsFormStarter.ToggleWindow();
            Assert.False(form.Visible);
        }

        [Fact]
        public void EventWindowComesBackWhereItWasClosed()
        {
            JobEventsFormStarter.ToggleWindow();
            var first = JobEventsForm.last_window;
            first.Location = new System.Drawing.Point(120, 90);
            JobEventsFormStarter.ToggleWindow();

            JobEventsFormStarter.ToggleWindow();
            var second = JobEventsForm.last_window;
            // Reopening builds a new form rather than showing the closed one again.
            Assert.NotSame(first, second);
            Assert.Equal(new System.Drawing.Point(120, 90), second.Location);
            second.Close();
        }
    }
}
