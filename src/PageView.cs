using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Shows one of its children, the pages, at a time; a drag that ends left of its start goes to the next page,
    /// right to the previous.
    /// </summary>
    public class PageView : MonoBehaviour, IBeginDragHandler, IEndDragHandler
    {
        public int currentPage = 0;
        public UnityEvent<PageView> onPageChanged = new UnityEvent<PageView>();

        private Vector2 m_dragStart;

        void Awake()
        {
            showPage(currentPage);
        }

        public void NextPage()
        {
            changePage(currentPage + 1);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            m_dragStart = eventData.position;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.position.x < m_dragStart.x)
                changePage(currentPage + 1);
            else if (eventData.position.x > m_dragStart.x)
                changePage(currentPage - 1);
        }

        void changePage(int page)
        {
            if (page < 0 || page >= transform.childCount || page == currentPage)
                return;
            showPage(page);
            onPageChanged.Invoke(this);
        }

        void showPage(int page)
        {
            currentPage = page;
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(i == page);
            }
        }
    }
}
