/*
 * xUnit tests that start the app through the host, act on it by tapping text on the rendered
 * screen, and then check the drawer and navigation state. Each test first calls Steps.Start. Each
 * tap is followed by Host.WaitIdle so that navigation has finished before the assertions run.
 */
using System.Collections;
using FormsHost;
using MyVTUCSE.subject.First;
using MyVTUCSE.Views;
using Xamarin.Forms;
using Xunit;

namespace MyVTUCSE.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheDrawerAndTheFirstSemester()
        {
            Steps.Start();

            // The assertions run inside Host.Invoke so that the pages are read on the host's UI
            // thread.
            Host.Invoke(() =>
            {
                var drawer = Assert.IsType<MainPage>(Host.App.MainPage);
                var rows = (ICollection)drawer.FindByName<ListView>("navigationDrawerList").ItemsSource;
                Assert.Equal(5, rows.Count);
                Assert.IsType<NursFirst>(Steps.CurrentPage);
            });
        }

        [Fact]
        public void DrawerRowShowsItsPageAndClosesTheDrawer()
        {
            Steps.Start();
            // The drawer is opened first, so the test can show that tapping a row closes it.
            Host.Invoke(() => Steps.Drawer.IsPresented = true);

            Steps.Tap("Second.png");
            Host.WaitIdle();

            Host.Invoke(() =>
            {
                Assert.IsType<NursSecond>(Steps.CurrentPage);
                Assert.False(Steps.Drawer.IsPresented);
            });
        }

        [Fact]
        public void SemesterRowPushesTheSubjectPage()
        {
            Steps.Start();

            Steps.Tap("ENGINEERING PHYSICS");
            Host.WaitIdle();

            Host.Invoke(() =>
            {
                Assert.IsType<physics>(Steps.CurrentPage);
                // A count of two means the semester page with the subject page pushed on top of
                // it.
                Assert.Equal(2, Steps.CurrentPage.Navigation.NavigationStack.Count);
            });
        }

        [Fact]
        public void PrivacyLinkOpensThePolicy()
        {
            // The returned writer collects console output, which is where the host prints each
            // link it opens.
            var output = Steps.Start();

            Steps.Tap("Privacy and Policy");
            Host.WaitIdle();
            Steps.Tap("Terms and Condition");
            Host.WaitIdle();

            Assert.Contains("(open link) http://policy-host.example/privacy/", output.ToString());
        }
    }
}
