/*
 * UIController.ShowMessage creates this popup, then SetMessage fills its title and text labels and
 * sets its close button.
 */
using UnityEngine;

namespace DRARITEC.UI
{
    /// <summary>
    /// Shows a title and a text with the buttons asked for.
    /// </summary>
    public class MessagePopup : Popup
    {
        public enum MessagePopupButtonEnum
        {
            CloseButton
        }

        [SerializeField]
        private UILabel _titleLabel;

        [SerializeField]
        private UILabel _textLabel;

        [SerializeField]
        private GameObject _closeButton;

        public void SetMessage(string title, string text, MessagePopupButtonEnum button)
        {
            _titleLabel.text = title;
            _textLabel.text = text;
            // CloseButton is the enum's only member, so any defined value shows the button.
            _closeButton.SetActive(button == MessagePopupButtonEnum.CloseButton);
        }
    }
}
