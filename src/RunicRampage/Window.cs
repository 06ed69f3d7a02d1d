/*
 * Base NGUI window: Open and Close wrap Show and Hide, which switch the game object on or off and
 * track isOpen, and Close raises OnClose before hiding, so listeners run while the window is still
 * active.
 */
using UnityEngine;

namespace RunicRampage
{
    public class Window : MonoBehaviour
    {
        public delegate void WindowEvent();
        public WindowEvent OnClose;

        protected bool isOpen;

        private void Start()
        {

        }

        private void Update()
        {

        }

        public virtual void Open()
        {
            Show();
        }

        public virtual void Show()
        {
            NGUITools.SetActive(gameObject, true);
            isOpen = true;
        }

        public virtual void Close()
        {
            if (OnClose != null)
                OnClose();

            Hide();
        }

        public virtual void Hide()
        {
            NGUITools.SetActive(gameObject, false);
            isOpen = false;
        }


    }
}
