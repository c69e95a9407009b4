// Stand-in for Unity UI Extensions' HorizontalScrollSnap (UnityEngine.UI.Extensions), in this project's variant with MaxPages: keeps the current page of a paged scroller.
namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// A paged horizontal scroller reduced to its page index. The page count is MaxPages when it
    /// is set (above 0), else the number of children of this object; page changes are clamped to
    /// it and happen at once (no scrolling animation).
    /// </summary>
    public class HorizontalScrollSnap : MonoBehaviour
    {
        private int _currentPage;
        private int _maxPages;

        /// <summary>Index of the page shown, from 0.</summary>
        public int CurrentPage
        {
            get { return _currentPage; }
        }

        /// <summary>Pages that may be shown; 0 means "every child".</summary>
        public int MaxPages
        {
            get { return _maxPages; }
            set { _maxPages = value < 0 ? 0 : value; }
        }

        /// <summary>Number of pages the scroller can show now.</summary>
        public int PageCount
        {
            get { return _maxPages > 0 ? _maxPages : transform.childCount; }
        }

        /// <summary>Shows the given page; outside 0..PageCount-1 it does nothing.</summary>
        public void ChangePage(int page)
        {
            if (page >= 0 && page < PageCount)
            {
                _currentPage = page;
            }
        }

        /// <summary>Jumps to the given page, clamped to the pages there are.</summary>
        public void GoToScreen(int screenIndex)
        {
            _currentPage = Clamp(screenIndex);
        }

        /// <summary>Re-reads the page count and keeps the current page within it.</summary>
        public void UpdateLayout()
        {
            _currentPage = Clamp(_currentPage);
        }

        private int Clamp(int page)
        {
            int count = PageCount;
            if (page >= count)
            {
                page = count - 1;
            }

            return page < 0 ? 0 : page;
        }
    }
}
