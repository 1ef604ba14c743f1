/*
 * Checks that ArraySort, given one row per file with the five columns name, size, created date,
 * modified date and full name, returns the one file that comes first for each SortType and
 * SortOrder. Every case expects the name column when the last argument is false and the full-name
 * column when it is true.
 */
using WPT_CommunicationComponent;
using Xunit;

public class ArraySortTests
{
    // name, size, created date, modified date, full name; rows 2 and 3 tie on size, rows 1 and 3
    // on created date, rows 0 and 3 on modified date.
    static readonly string[,] Listing =
    {
        { "b.txt", "50", "2024-01-02 10:00:00", "2024-03-01 10:00:00", "/in/b.txt" },
        { "A.txt", "20", "2024-01-03 10:00:00", "2024-03-03 10:00:00", "/in/A.txt" },
        { "c.txt", "70", "2024-01-01 10:00:00", "2024-03-02 10:00:00", "/in/c.txt" },
        { "d.txt", "70", "2024-01-03 10:00:00", "2024-03-01 10:00:00", "/in/d.txt" },
    };

    /// <summary>
    /// In each tie the expected file is the earlier row. Size descending picks c.txt over d.txt at
    /// 70. Created descending picks A.txt over d.txt. Modified ascending picks b.txt over d.txt.
    /// </summary>
    [Theory]
    [InlineData(CommunicationCommon.SortType.FileName, CommunicationCommon.SortOrder.Ascending, false, "A.txt")]
    [InlineData(CommunicationCommon.SortType.FileName, CommunicationCommon.SortOrder.Descending, true, "/in/d.txt")]
    [InlineData(CommunicationCommon.SortType.FileSize, CommunicationCommon.SortOrder.Ascending, false, "A.txt")]
    [InlineData(CommunicationCommon.SortType.FileSize, CommunicationCommon.SortOrder.Descending, true, "/in/c.txt")]
    [InlineData(CommunicationCommon.SortType.CreatedDate, CommunicationCommon.SortOrder.Ascending, false, "c.txt")]
    [InlineData(CommunicationCommon.SortType.CreatedDate, CommunicationCommon.SortOrder.Descending, false, "A.txt")]
    [InlineData(CommunicationCommon.SortType.ModifiedDate, CommunicationCommon.SortOrder.Ascending, true, "/in/b.txt")]
    [InlineData(CommunicationCommon.SortType.ModifiedDate, CommunicationCommon.SortOrder.Descending, false, "A.txt")]
    public void ArraySortPicksOneFile(CommunicationCommon.SortType type, CommunicationCommon.SortOrder order, bool fullName, string expected)
    {
        Assert.Equal(expected, new CommunicationCommon().ArraySort(Listing, type, order, fullName));
    }
}
