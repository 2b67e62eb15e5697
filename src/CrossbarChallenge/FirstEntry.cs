/*
 * Steps through a list of messages, one per tap on this object's button, showing each through the
 * Reporter; after the last message it hides both itself and the Reporter.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CrossbarChallenge
{
    public class FirstEntry : MonoBehaviour
    {
        public ReporterController Reporter;
        public string[] messages;

        Button button;

        int messageIndex;

        private void Start()
        {
            button = gameObject.GetComponent<Button>();
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(NextMessage);
        }

        /// <summary>
        /// Enabling shows the next message at once; messageIndex is never reset, so enabling after
        /// the list is finished hides both again straight away.
        /// </summary>
        private void OnEnable()
        {
            NextMessage();
        }

        private void NextMessage()
        {
            if (messageIndex < messages.Length)
            {
                Reporter.LongMessage(messages[messageIndex], 45f);

                messageIndex++;
            }
            else
            {
                gameObject.SetActive(false);
                Reporter.gameObject.SetActive(false);
            }
        }
    }
}
