using System.Linq;
using CyvoNor.ViewModel;
using Newtonsoft.Json;
using Xunit;

namespace CyvoNor.Tests
{
    public class BackendRuleTests : DeviceTest
    {
        string Search(string status, string kategori, string jenisLog) =>
            Open(typeof(LogSearchResultActivity), ("ThisData", JsonConvert.SerializeObject(new SearchConditionVM
            {
                SearchBy = "Subject", Keyword = "", Status = status, Kategori = kategori, JenisLog = jenisLog
            })));

        [Fact]
        public void SearchFilterTakesAllAsEveryStatusCategoryAndType()
        {
            LogIn("operator1@cyvonor.example", "opr111");
            Search("All", "All", "0");
            Do("scroll log_recyclerview");
            Assert.Equal(Backend.Complaints.Count, Column("log_recyclerview", Resource.Id.LogComplainID).Count);

            Do("back");
            Search("Completed", "All", "2");
            var expected = Backend.Complaints.Where(c => c.StatusName == "Completed" && c.TypeId == 2).Select(c => c.LogComplainID);
            Assert.Equal(expected.OrderBy(id => id), Column("log_recyclerview", Resource.Id.LogComplainID).OrderBy(id => id));

            Do("back");
            Search("All", "Printer", "All");
            var printer = Backend.Complaints.Where(c => c.ProblemCategoryName == "Printer").Select(c => c.LogComplainID);
            Assert.Equal(printer.OrderBy(id => id), Column("log_recyclerview", Resource.Id.LogComplainID).OrderBy(id => id));
        }
    }
}
