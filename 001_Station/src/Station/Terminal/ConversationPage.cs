using System.Collections.Generic;
using UnityEngine;
using Station.Audio;
using UnityEngine.UI;
using Station.Terminal;

namespace Station.Terminal
{
    /// <summary>
    /// A structure representing a tab bar and the collection of nodes it's in charge of
    /// </summary>
    public class Conversation
    {
        public bool unread;
        public TerminalNode tab;
        public List<TerminalNode> messages;
        public ConversationsPage parent;
        //constructor
        public Conversation(TerminalNode link, ConversationsPage parent)
        {
            this.parent = parent;
            unread = true;
            tab = link;
            messages = new List<TerminalNode>(16);

        }

        /// <summary>
        /// Sets the individual conversation's presence on screen by hiding or showing each inidividual message in the conversation.
        /// </summary>
        /// <param name="t">Active whether the messages are visible</param>
        public void SetConversationActive(bool t)
        {
            // Only the first time an unread thread is shown does it lower the page count, play the
            // unread sound and hide its counter. Every other call, including hiding, plays the
            // thread-change sound.
            if (t && unread)
            {
                unread = false;
                parent.DecrementUnreadCount();
                parent.terminal.PlaySound(parent.terminal.cue_unreadMessageOpenSound, parent.terminal.timer_unreadMessageOpenSound);
                tab.SetActive(false, NodeParts.unreadCounter);

            }
            else
                parent.terminal.PlaySound(parent.terminal.cue_changingMessageThreadSound, parent.terminal.timer_changingMessageThreadSound);

            foreach (TerminalNode node in messages)
            {

                node.gameObject.SetActive(t);


            }
        }

        /// <summary>
        /// Sets the visibility of the links in the conversation
        /// </summary>
        /// <param name="t">Sets whether or not the tabs should be visible</param>
        public void SetLinkActive(bool t)
        {
            tab.gameObject.SetActive(t);
        }
    }

    [System.Serializable]
    public class ConversationsPage
    {
        /// <summary>
        /// The prefab of the tab you click on to see a conversation. This is for things like email conversations, or ims.
        /// </summary>
        [SerializeField]
        private GameObject linkPrefab;
        /// <summary>
        /// The prefab for whatever the message looks like. For something like a note, or an email, it's just the body text you want to see.
        /// </summary>
        [SerializeField]
        protected GameObject messagePrefab;
        /// <summary>
        /// Container for conversation links
        /// </summary>
        [SerializeField]
        private Transform linkContainerA;      
        [SerializeField]
        private Transform linkContainerB;
        /// <summary>
        /// Container for individual messages
        /// </summary>
        [SerializeField]
        private Transform messagesContainerA;
        [SerializeField]
        private Transform messagesContainerB;

        /// <summary>
        /// Container object for the bubble icon
        /// </summary>
        [SerializeField]
        private Text unreadCountText;
        [SerializeField]
        private GameObject unreadCountObject;
        /// <summary>
        /// Reference to the terminalGUI this page is a part of
        /// </summary>
        [SerializeField]
        public TerminalGUI terminal;

        [SerializeField]
        private SoundCueComponent enter;
        [SerializeField]
        private SoundCueComponent down;
        [SerializeField]
        private SoundCueComponent up;
        [SerializeField]
        private SoundCueComponent exit;

        /// <summary>
        /// List of all the conversations in this page
        /// </summary>
        public List<Conversation> conversations;

        /// <summary>
        /// The identifier for the number of threads in the page
        /// </summary>
        public int threadCount = 0;

        

        public void ShowFirstConversation()
        {
            HideAllConversations();
            // Throws if no conversation has been created yet.
            conversations[0].SetConversationActive(true);
        }

        /// <summary>
        /// Hides the sub notes of all notes in the notes.
        /// </summary>
        public void HideAllConversations()
        {
            if (conversations != null)
            {
                foreach (Conversation t in conversations)
                {
                    t.SetConversationActive(false);
                }
            }
        }

        /// <summary>
        /// Generic function for creating the body of the message. This one is just a body, but it's virtual so it can be overwritten.
        /// </summary>
        /// <param name="conversation">The conversation this message is being attached to</param>
        /// <returns></returns>
        public virtual TerminalNode CreateMessage(Conversation conversation)
        {
            GameObject go = GameObject.Instantiate(messagePrefab);
            TerminalNode textBox;
            // Uses the existing TerminalNode on the prefab when it has one, and adds one
            // otherwise.
            if (!(textBox = go.GetComponent<TerminalNode>()))
            {
                textBox = go.AddComponent<TerminalNode>();
            }
            
            // New messages always start under container A. SwitchToBody moves them afterwards.
            textBox.transform.SetParent(messagesContainerA, false);
            return textBox;
        }

        public void SwitchToBody(bool window)
        {
            // true selects the A containers and false the B containers, for both links and
            // messages.
            Transform linkLocation = window ? linkContainerA : linkContainerB;
            Transform messageLocation = window ? messagesContainerA : messagesContainerB;
            if (conversations != null)
            {
                foreach (Conversation convo in conversations)
                {
                    convo.tab.transform.SetParent(linkLocation, false);

                    foreach (TerminalNode node in convo.messages)
                    {
                        node.transform.SetParent(messageLocation, false);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the visibility of the conversation links
        /// </summary>
        /// <param name="t">Active whether or not to show the links</param>
        public void SetLinksActive(bool t)
        {
            if (conversations != null)
            {
                foreach (Conversation c in conversations)
                {
                    c.SetLinkActive(t);
                    // Hiding the links also hides every thread's messages.
                    if (!t)
                        c.SetConversationActive(false);
                }
            }
            else
                unreadCountObject.SetActive(false);
        }

        /// <summary>
        /// Creates a link button in the conversation.
        /// </summary>
        /// <param name="t">The TerminalGUI this page was created in</param>
        public Conversation CreateConversation(TerminalGUI t, TerminalPage page)
        {
            terminal = t;

            GameObject go = GameObject.Instantiate(linkPrefab);
            if (go.GetComponent<TerminalButton>())
            {
                // The button's thread index is threadCount before the increment below. The first
                // tab gets 0, which matches its index in conversations.
                go.GetComponent<TerminalButton>().SetPageAndEvent(t, page, threadCount);
            }
            else
            {
                go.AddComponent<TerminalButton>().SetPageAndEvent(t, page, threadCount);
            }

            ButtonSounds bs = go.AddComponent<ButtonSounds>();
            bs.enter = enter;
            bs.down = down;
            bs.up = up;
            bs.exit = exit;

            // The link prefab must carry a TerminalNode, or the SetParent call below fails.
            TerminalNode nodeClass = go.GetComponent<TerminalNode>();

            nodeClass.transform.SetParent(linkContainerA, false);

            Conversation convo = new Conversation(nodeClass, this);

            if (conversations == null)
                conversations = new List<Conversation>(20);
            conversations.Add(convo);
            threadCount++;
            // Every new thread starts unread, so the unread count is set to the total number of
            // threads.
            UnreadCount = threadCount;

            return convo;
        }

        public int UnreadCount
        {
            get
            {
                // The count is read back from the displayed text. Text that is not a number counts
                // as 0.
                try { return int.Parse(unreadCountText.text); }
                catch { return 0; }
            }
            set
            {
                unreadCountText.text = string.Format("{0}", value);
                // The bubble shows only for counts above zero.
                unreadCountObject.SetActive(value > 0);
            }
        }

        public void DecrementUnreadCount()
        {
            UnreadCount--;
        }
    }

    [System.Serializable]
    public class DualMessageConversationPage : ConversationsPage
    {
        private bool left = false;

        [SerializeField]
        private GameObject leftMessagePrefab ,rightMessagePrefab;

        public override TerminalNode CreateMessage(Conversation conversation)
        {
            TerminalNode result;
            // Toggles left before choosing a prefab, so successive calls alternate left, right,
            // left, and the first message uses the left prefab.
            messagePrefab = (left = !left) ? leftMessagePrefab : rightMessagePrefab;

            result = base.CreateMessage(conversation);

            return result;
        }
    }

    public class TerminalButton : MonoBehaviour
    {
        [SerializeField]
        private TerminalGUI target;
        [SerializeField]
        private TerminalPage page;
        [SerializeField]
        private int thread;

        public void SetPageAndEvent(TerminalGUI target, TerminalPage page, int thread)
        {
            this.target = target;
            this.page = page;
            this.thread = thread;
        }

        public void SwitchPage()
        {
            target.SwitchToPageAndThread(page, thread);
        }
    }
}
