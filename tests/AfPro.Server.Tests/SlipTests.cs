/*
 * Checks slot and page handling at page edges. It covers a lookup after the last normal slot of a
 * page that is not the last page, a list import that spans pages, and re-entry to the urgent
 * column when no urgent slot is free. One case does this on a last page whose tasks are all
 * completed.
 */
using System.Linq;
using System.Threading.Tasks;

using Xunit;

namespace AfPro.Server.Tests
{
    /// <summary>
    /// the slips seen in TasksDao and TasksImporter
    /// </summary>
    public class SlipTests
    {
        [Fact]
        public void FindFirstEmptyTaskAfterTheLastNormalSlotOfAPageThatIsNotTheLast()
        {
            // Page 2 exists before A and B fill page 1's two normal slots. The next empty slot is
            // then Id 5, the one after page 1's four slots, and the increase flag is still set.
            // Every slot loaded for page 1 keeps PageNum 1.
            var facade = Backend.Start(2);
            facade.LoadTasksData(null);
            facade.LoadTasks(null, 2);
            facade.Add("A", "B");

            var next = facade.FindFirstEmptyTaskAfterDescriptionNonEmpty(null);

            Assert.True(next.IncreaseNumberOfPages);
            Assert.Equal(5, next.FindFirstEmptyTaskAfterDescriptionNonEmpty.Id);
            Assert.All(facade.LoadTasks(null, 1).Tasks, task => Assert.Equal(1, task.PageNum));
        }

        [Fact]
        public void ImportOfAListMakesPagesOfTasksPerPage()
        {
            // Eight tasks at five a page: 1 to 5 fill page 1 and 6 to 8 start page 2, whose last
            // two normal slots stay empty.
            var facade = Backend.Start(5);

            facade.Add("1", "2", "3", "4", "5", "6", "7", "8");

            var page2 = facade.LoadTasks(null, 2);
            Assert.Equal(new[] { "6", "7", "8", "", "" }, page2.NormalTasks.Select(task => task.Description));
            Assert.Equal(5, page2.UrgentAndUnfinishedTasks.Count);
            Assert.Equal(2, page2.NumberOfPages);
        }

        [Fact]
        public void ReEnterToColumn2MakesANewLastPageWhenTheUrgentSlotsAreFull()
        {
            // Page 1 has three urgent slots. The first three re-entries of B fill them, and the
            // fourth makes page 2 and puts B first in its urgent column. Page 1 then counts 6
            // tasks.
            var facade = Backend.Start(3);
            facade.Add("A", "B", "C");
            var b = facade.Task(1, "B");

            for (int i = 0; i < 4; i++)
                facade.ReEnterToColumn2(null, b);

            Assert.Equal(6, facade.GetNumberOfPageTasks(null, 1));
            var page2 = facade.LoadTasks(null, 2);
            Assert.Equal(2, page2.NumberOfPages);
            Assert.Equal("B", page2.UrgentAndUnfinishedTasks[0].Description);
        }

        [Fact]
        public void ReEnterToColumn2OfTheLastTaskOfAPageMakesANewLastPageWhenNoUrgentSlotIsEmpty()
        {
            // With one slot per column, the first re-entry takes page 1's urgent slot. The second
            // finds none empty and makes page 2.
            var facade = Backend.Start(1);
            facade.Add("A");
            var a = facade.Task(1, "A");

            facade.ReEnterToColumn2(null, a);
            facade.ReEnterToColumn2(null, a);

            Assert.Equal(2, facade.GetNumberOfPageTasks(null, 1));
            Assert.Equal("A", facade.LoadTasks(null, 2).UrgentAndUnfinishedTasks[0].Description);
        }

        [Fact(Timeout = 30000)]
        public async Task ReEnterToColumn2OfTheLastTaskOfACompletedLastPageReturns()
        {
            // Every task on page 1, the last page, is completed before C is re-entered.
            var facade = Backend.Start(3);
            facade.Add("A", "B", "C");
            Backend.Complete("A", "B", "C");
            var c = facade.Task(1, "C");

            // The call runs on a worker task so that the xUnit timeout can fail a call that never
            // returns instead of hanging the run. It must end with C first in a new page 2's
            // urgent column.
            await Task.Run(() => facade.ReEnterToColumn2(null, c));

            var page2 = facade.LoadTasks(null, 2);
            Assert.Equal(2, page2.NumberOfPages);
            Assert.Equal("C", page2.UrgentAndUnfinishedTasks[0].Description);
        }
    }
}
