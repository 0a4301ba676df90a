namespace ObsaDex.CloudServices.Api.Apis.Library.Model
{
    public class LibraryApiPaginationOption
    {
        /// <summary>
        /// Where the page starts; null leaves it to the server, which starts at 0.
        /// </summary>
        public int? StartIndex { get; set; }

        /// <summary>
        /// How many publishes a page holds at most; null leaves it to the server, which takes 20.
        /// </summary>
        public int? Take { get; set; }

        public static LibraryApiPaginationOption Default()
        {
            return new LibraryApiPaginationOption();
        }

        public bool HasStartIndex()
        {
            return StartIndex.HasValue;
        }

        public bool HasTakeValue()
        {
            return Take.HasValue;
        }
    }
}
