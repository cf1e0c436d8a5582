/*
 * Runs AfFacade end to end on a new database file for each test. Each test starts the back end
 * through Backend.Start with a tasks-per-page count, fills pages through the list import, and
 * marks tasks completed with a direct HQL update. It then checks page figures, slot layout, text
 * search, user settings and imports of an older database. OldDatabase builds a database with one
 * back end and hands its file to a second Start, which moves the static connection string to a
 * newer file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

using Xunit;

using AfPro.Server.Common;
using AfPro.Server.Data.Af.Entity;
using AfPro.Server.Data.Enumerations;
using AfPro.Server.Services.Dao;
using AfPro.Server.Upgrade.UpgradeTo0x;

namespace AfPro.Server.Tests
{
    public class AfFacadeTests
    {
        [Fact]
        public void LoadTasksDataOpensOnANewPageOfEmptySlots()
        {
            // With 20 tasks per page and nothing added, loading creates page 1 with 20 empty
            // normal and 20 empty urgent slots.
            var facade = Backend.Start(20);

            var tasksData = facade.LoadTasksData(null);

            Assert.Equal(1, tasksData.CurrentPageNumber);
            Assert.Equal(1, tasksData.NumberOfPages);
            Assert.Equal(20, tasksData.NormalTasks.Count);
            Assert.Equal(20, tasksData.UrgentAndUnfinishedTasks.Count);
            Assert.All(tasksData.Tasks, task => Assert.Equal("", task.Description));
        }

        [Fact]
        public void LoadTasksDataOpensOnTheFirstActivePage()
        {
            // Two slots a page: A and B fill page 1 and C opens page 2. Once A and B are
            // completed, page 1 has no unfinished task, so loading opens on page 2 with C in its
            // first normal slot.
            var facade = Backend.Start(2);
            facade.Add("A", "B", "C");
            Backend.Complete("A", "B");

            var tasksData = facade.LoadTasksData(null);

            Assert.Equal(2, tasksData.CurrentPageNumber);
            Assert.Equal("C", tasksData.NormalTasks[0].Description);
        }

        [Fact]
        public void LoadTasksGeneratesTheSlotsOfANewPage()
        {
            // Only page 1 exists when page 2 is loaded, so page 2 is added. NumberOfPages becomes
            // 2 and the new page holds 3 normal and 3 urgent slots, each with PageNum 2.
            var facade = Backend.Start(3);
            facade.Add("A");

            Assert.Equal("A", facade.LoadTasks(null, 1).Tasks[0].Description);
            var page2 = facade.LoadTasks(null, 2);
            Assert.Equal(2, page2.NumberOfPages);
            Assert.Equal(3, page2.NormalTasks.Count);
            Assert.Equal(3, page2.UrgentAndUnfinishedTasks.Count);
            Assert.All(page2.Tasks, task => Assert.Equal(2, task.PageNum));
        }

        [Fact]
        public void GetPagePropertiesGeneratesTheSlotsOfAPage()
        {
            // LoadTasksData creates page 1 first, so asking for page 2's properties creates page
            // 2. The asserts expect 3 records and 3 page tasks for that fresh page.
            var facade = Backend.Start(3);
            facade.LoadTasksData(null);

            var properties = facade.GetPageProperties(null, 2);

            Assert.Equal(2, properties.NumberOfPages);
            Assert.Equal(3, properties.NumberOfRecords);
            Assert.Equal(2, facade.GetMaxPageNumber(null));
            Assert.Equal(3, facade.GetNumberOfPageTasks(null, 2));
        }

        [Fact]
        public void PageFiguresCountThePageTasks()
        {
            // Four tasks at three a page put A, B and C on page 1 and D on page 2. With A and C
            // completed, B keeps page 1 unfinished, so it is both the first active and the first
            // full active page. Page 1 counts 3 tasks, 2 of them completed.
            var facade = Backend.Start(3);
            facade.Add("A", "B", "C", "D");
            Backend.Complete("A", "C");

            Assert.Equal(2, facade.GetMaxPageNumber(null));
            Assert.Equal(1, facade.GetFirstActivePageNumber(null));
            Assert.Equal(1, facade.GetFirstFullActivePageNumber(null));
            Assert.Equal(3, facade.GetNumberOfPageTasks(null, 1));
            Assert.Equal(2, facade.GetNumberOfCompletedPageTasks(null, 1));
            Assert.Equal(0, facade.GetNumberOfCompletedPageTasks(null, 2));
        }

        [Fact]
        public void FindFirstEmptyTaskAfterDescriptionNonEmpty()
        {
            // Right after page 1 is created every slot is empty, so no empty slot follows a
            // described one and the result is null.
            var facade = Backend.Start(3);
            facade.LoadTasksData(null);
            Assert.Null(facade.FindFirstEmptyTaskAfterDescriptionNonEmpty(null));

            // With A added, the next empty slot is the one with Id 2 and no page is added.
            facade.Add("A");
            var next = facade.FindFirstEmptyTaskAfterDescriptionNonEmpty(null);
            Assert.Equal(2, next.FindFirstEmptyTaskAfterDescriptionNonEmpty.Id);
            Assert.False(next.IncreaseNumberOfPages);

            // B and C fill the last two of page 1's three normal slots. The next empty slot is
            // then the first normal slot of page 2, the increase flag is set, and the page count
            // becomes 2.
            facade.Add("B", "C");
            next = facade.FindFirstEmptyTaskAfterDescriptionNonEmpty(null);
            Assert.True(next.IncreaseNumberOfPages);
            Assert.Equal(2, next.FindFirstEmptyTaskAfterDescriptionNonEmpty.PageNum);
            Assert.Equal((int) AfEnumerations.TaskTypes.Normal, next.FindFirstEmptyTaskAfterDescriptionNonEmpty.TaskType);
            Assert.Equal(2, facade.GetMaxPageNumber(null));
        }

        [Fact]
        public void ReEnterToColumn2PutsTheTaskInAnEmptyUrgentSlot()
        {
            // A, B and C fill page 1 and D starts page 2. The asserts place the re-entered A first
            // in page 2's urgent column and C first in page 1's.
            var facade = Backend.Start(3);
            facade.Add("A", "B", "C", "D");

            facade.ReEnterToColumn2(null, facade.Task(1, "A"));
            facade.ReEnterToColumn2(null, facade.Task(1, "C"));

            Assert.Equal("A", facade.LoadTasks(null, 2).UrgentAndUnfinishedTasks[0].Description);
            Assert.Equal("C", facade.LoadTasks(null, 1).UrgentAndUnfinishedTasks[0].Description);
        }

        [Fact]
        public void TextSearchFollowsTheSearchMode()
        {
            // In UnfinishedOnly mode the completed "milk shake" is left out. The upper-case MILK
            // still finds "Buy Milk", so matching ignores case. In All mode both milk tasks
            // return, in the order they were added.
            var facade = Backend.Start(20);
            facade.Add("Buy Milk", "Call Bob", "milk shake");
            Backend.Complete("milk shake");

            facade.SaveUserSetting(null, AfEnumerations.UserSettingsKeys.SearchMode, AfEnumerations.SearchMode.UnfinishedOnly.ToString());
            Assert.Equal(new[] { "Buy Milk" }, facade.TextSearch(null, "MILK").Select(task => task.Description));

            facade.SaveUserSetting(null, AfEnumerations.UserSettingsKeys.SearchMode, AfEnumerations.SearchMode.All.ToString());
            Assert.Equal(new[] { "Buy Milk", "milk shake" }, facade.TextSearch(null, "milk").Select(task => task.Description));
        }

        [Fact]
        public void UserSettingsAreKeptInTheDatabase()
        {
            // Settings are read back through the facade and straight from AfUserSettingsEntity
            // rows keyed by the setting name. SaveUserSettingAfterFirstRunFinished stores
            // FirstRunFinished as True, and a Mode row holding Saf exists although this test never
            // saved it.
            var facade = Backend.Start(20);

            facade.SaveUserSetting(null, AfEnumerations.UserSettingsKeys.PageNumberOnExit, "3");
            facade.SaveUserSettingAfterFirstRunFinished(null, "en");

            Assert.Equal("3", facade.UserSetting(AfEnumerations.UserSettingsKeys.PageNumberOnExit));
            Assert.Equal("True", facade.UserSetting(AfEnumerations.UserSettingsKeys.FirstRunFinished));
            Assert.Equal("3", StoredSetting("PageNumberOnExit"));
            Assert.Equal("True", StoredSetting("FirstRunFinished"));
            Assert.Equal("Saf", StoredSetting("Mode"));
        }

        static string StoredSetting(string key)
        {
            // Reads the row in a session and transaction of its own. NHibernate's Get returns null
            // for a missing key, so a key that was never saved throws here.
            return Backend.Run(session => session.Get<AfUserSettingsEntity>(key).SettingValue);
        }

        /// <summary>
        /// an older AutoFocus database with A and C unfinished and B completed
        /// </summary>
        static string OldDatabase()
        {
            // Builds the database in a back end of its own. It returns the file path by cutting
            // off the Data Source= prefix that NcServerApplication.Start puts on the connection
            // string.
            Backend.Start(20).Add("A", "B", "C");
            Backend.Complete("B");
            return NConstruct.Server.Data.NcServerApplication.NetConnectionString.Substring("Data Source=".Length);
        }

        [Fact]
        public void GetOldDatabaseTasksReadsTheUnfinishedTasks()
        {
            // Only the unfinished A and C come back from the old file; B was completed there.
            string oldDatabase = OldDatabase();
            var facade = Backend.Start(20);

            var tasks = facade.GetOldDatabaseTasks(null, oldDatabase);

            Assert.Equal(new[] { "A", "C" }, tasks.Select(task => task.Description));
        }

        [Fact]
        public void ImportAutofocusTasksFromAFileFillsTheNormalColumn()
        {
            // With one task per page, X keeps page 1 and each imported unfinished task gets a new
            // page after it. Each page shows one described slot and one empty slot.
            string oldDatabase = OldDatabase();
            var facade = Backend.Start(1);
            facade.Add("X");

            facade.ImportAutofocusTasks(null, oldDatabase);

            Assert.Equal(new[] { "X", "" }, facade.LoadTasks(null, 1).Tasks.Select(task => task.Description));
            Assert.Equal(new[] { "A", "" }, facade.LoadTasks(null, 2).Tasks.Select(task => task.Description));
            Assert.Equal(new[] { "C", "" }, facade.LoadTasks(null, 3).Tasks.Select(task => task.Description));
        }

        [Fact]
        public void AfFreeRepositoryOpensTheAutoFocusDatabaseOfTheUser()
        {
            // Puts the old database under XDG_CONFIG_HOME, which .NET on Unix systems uses as the
            // application data folder. The count of 3 includes the completed B, because the query
            // skips only empty descriptions.
            string applicationData = Backend.NewFile();
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", applicationData);
            string file = Path.Combine(applicationData, "AutoFocus", "Database", "Autofocus.sdf");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.Copy(OldDatabase(), file);

            var repository = new AfFreeRepository();

            Assert.Equal(3, repository.CurrentStatelessSession.CreateQuery("select e from TasksEntity e where e.Description <> ''").List().Count);
            repository.ClearConfiguration();
        }

        /// <summary>
        /// Keeps each state object passed with a progress report and ignores the percentage, so the
        /// test can compare the messages in order.
        /// </summary>
        class ProgressView : IProgressView
        {
            public readonly List<object> States = new List<object>();

            public void ReportProgress(int percentProgress, object userState)
            {
                States.Add(userState);
            }
        }

        [Fact]
        public void ImportAutofocusTasksFromAListReportsEachTask()
        {
            // Importing two tasks reports one start message and one message per task. The tasks
            // fill the first two normal slots of page 1, and the third slot stays empty.
            var facade = Backend.Start(20);
            var progressView = new ProgressView();
            var tasks = new List<TasksEntity> { new TasksEntity { Description = "A" }, new TasksEntity { Description = "B" } };

            facade.ImportAutofocusTasks(null, tasks, progressView, new DoWorkEventArgs(null));

            Assert.Equal(new object[] { "> Start importing...", "> Importing A", "> Importing B" }, progressView.States);
            Assert.Equal(new[] { "A", "B", "" }, facade.LoadTasks(null, 1).NormalTasks.Take(3).Select(task => task.Description));
        }

        [Fact]
        public void SchemaUpgradeCreatesTheTableInTheApplicationDatabase()
        {
            // CreateTable runs its SQL on the database the back end was started on, so the new,
            // empty table can be counted through the same session provider. The count comes back
            // as a long.
            Backend.Start(20);

            new UpgradeTo0_0().CreateTable("CREATE TABLE Notes (IdNote int, Text nvarchar(100))");

            Assert.Equal(0L, Backend.Run(session => session.CreateSQLQuery("select count(*) from Notes").UniqueResult()));
        }
    }
}
