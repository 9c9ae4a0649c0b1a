/*
 * Runs an in-game terminal UI with a home screen and three message pages (email, instant message,
 * note), builds their conversations from XML text assets, and animates moves between pages. Parse
 * reads XML that stores fields in attributes, and ParseLocalized reads XML that stores them in
 * elements chosen through the indexer arrays. Both create conversations and message nodes through
 * the page objects and fill TerminalNode parts by NodeParts type. SwitchToPageAndThread handles
 * every navigation: it compares the target with currentPage to choose a transition and then shows
 * one conversation thread. StartTerminal and CloseTerminal call it, and transition sounds play
 * after per-transition delays through a coroutine.
 */
using Station.UI;
using UnityEngine;

namespace Station.Terminal
{
    public class TerminalGUI : MonoBehaviour
    {
        [SerializeField]
        private RectTransform messageContent;

        [SpaceAttribute]
        [SerializeField]
        private AudioSource source;

        /// <summary>
        /// Each timer_ field is a delay in seconds passed to PlaySound with its cue;
        /// timer_homeScreenToPage is the delay paired with cue_goingToPageSound when leaving home
        /// for a page.
        /// </summary>
        [SerializeField]
        private float timer_goingToPageSound;
        [SerializeField]
        private Station.Audio.SoundCue cue_goingToPageSound;

        [SerializeField]
        private float timer_pageToPageSound;
        [SerializeField]
        private Station.Audio.SoundCue cue_pageToPageSound;

        [SerializeField]
        private float timer_goingToHomeScreenSound;
        [SerializeField]
        private float timer_homeScreenToPage;
        [SerializeField]
        private Station.Audio.SoundCue cue_goingToHomeScreenSound;

        [SerializeField]
        public float timer_changingMessageThreadSound;
        [SerializeField]
        public Station.Audio.SoundCue cue_changingMessageThreadSound;

        [SerializeField]
        public float timer_unreadMessageOpenSound;
        [SerializeField]
        public Station.Audio.SoundCue cue_unreadMessageOpenSound;

        public TerminalPage currentPage;

        /// <summary>
        /// Each entry is a zero-based position among the email, note or im elements of the
        /// localized XML. ParseLocalized builds one conversation per entry in array order, so array
        /// order sets conversation order.
        /// </summary>
        public int[] emailsIndexer;
        public int[] notesIndexer;
        public int[] imsIndexer;

        [SpaceAttribute(35)]
        [SerializeField]
        public UnityEngine.Events.UnityEvent openEvent;

        [SpaceAttribute(35)]
        [SerializeField]
        public UnityEngine.Events.UnityEvent closeEvent;

        [SpaceAttribute(35)]
        [SerializeField]
        public UnityEngine.Events.UnityEvent imOpenEvent;

        [SpaceAttribute(35)]
        [SerializeField]
        public UnityEngine.Events.UnityEvent notesOpenEvent;

        [SpaceAttribute(35)]
        [SerializeField]
        public UnityEngine.Events.UnityEvent emailOpenEvent;

        [SpaceAttribute(35)]
        [SerializeField]
        public UnityEngine.Events.UnityEvent homeOpenEvent;

        float lastChange;
        [SerializeField]
        GameObject[] notHomeScreenObjects;

        [SerializeField]
        GameObject homeScreen;

        /// <summary>
        /// Pairs a visible sidebar node with a dummy copy and that tab's button, so the outgoing
        /// tabs can still be shown while SlideTabs animates and the button can be pointed at the
        /// new tab.
        /// </summary>
        [System.Serializable]
        struct DummyAnimNode
        {
            [SerializeField]
            public TerminalNode actual;
            [SerializeField]
            public TerminalNode dummy;
            [SerializeField]
            public TerminalButton button;

            public void CopyToDummy()
            {
                actual.CopyOnto(dummy);
            }

            public void SetButton(TerminalGUI gui, TerminalPage page)
            {
                button.SetPageAndEvent(gui, page, 0);
            }
        }

        [SerializeField]
        DummyAnimNode sideBarDummyA;
        [SerializeField]
        DummyAnimNode sideBarDummyB;

        /// <summary>
        /// Every node here gets the same header, dummy header and page-bar updates from SetHeaders
        /// and SetTabs.
        /// </summary>
        [SerializeField]
        TerminalNode[] parts;

        [SerializeField]
        public ConversationsPage emails;
        [SerializeField]
        public ConversationsPage notes;
        [SerializeField]
        public DualMessageConversationPage ims;

        [SerializeField]
        public Animator axiomCircle;

        [SerializeField]
        IconSprite[] icons;

        /// <summary>
        /// Pages with no conversations built yet have their unread count reset to zero each time
        /// this component is enabled; pages that already have conversations keep their count.
        /// </summary>
        void OnEnable()
        {
            if(emails.conversations == null) { emails.UnreadCount = 0; }
            if(notes.conversations == null) { notes.UnreadCount = 0; }
            if(ims.conversations == null) { ims.UnreadCount = 0; }
        }
        /// <summary>
        /// These properties forward to the pages' unread counts: 1 to emails, 2 to notes, 3 to ims.
        /// </summary>
        public int unread1Count
        {
            get { return emails.UnreadCount; }
            set { emails.UnreadCount = value; }
        }
        public int unread2Count
        {
            get { return notes.UnreadCount; }
            set { notes.UnreadCount = value; }
        }
        public int unread3Count
        {
            get { return ims.UnreadCount; }
            set { ims.UnreadCount = value; }
        }

        /// <summary>
        /// Delays a cue by time seconds without blocking; each call starts its own coroutine, so
        /// several delayed sounds can overlap.
        /// </summary>
        public void PlaySound(Station.Audio.SoundCue cue, float time)
        {
            StartCoroutine(WaitingToPlaySound(cue, time));
        }

        /// <summary>
        /// Waits on scaled Time.time, checked once per end of frame. A time of 0 or less plays in
        /// the same frame StartCoroutine is called, and the wait does not advance while the time
        /// scale is 0. If source is null when the wait ends, nothing plays.
        /// </summary>
        System.Collections.IEnumerator WaitingToPlaySound(Station.Audio.SoundCue cue, float time)
        {
            float eneTime = Time.time + time;
            while(Time.time < eneTime)
            {
                yield return new WaitForEndOfFrame();
            }
            if (source != null)
                cue.PlayRandomClip(source, 1, 1, 0);
        }

        /// <summary>
        /// Picks the two pages other than the given one for the side tabs, in a fixed order; for
        /// example im gives tab1 email and tab2 note. Any other value, such as home, leaves both
        /// tabs as home.
        /// </summary>
        private void SetTabsByCurrentPage(TerminalPage notThisPage)
        {
            TerminalPage tab1 = TerminalPage.home, tab2 = TerminalPage.home;
            switch (notThisPage)
            {
                case TerminalPage.email:
                    tab1 = TerminalPage.im;
                    tab2 = TerminalPage.note;
                    break;
                case TerminalPage.im:
                    tab1 = TerminalPage.email;
                    tab2 = TerminalPage.note;
                    break;
                case TerminalPage.note:
                    tab1 = TerminalPage.email;
                    tab2 = TerminalPage.im;
                    break;
            }
            SetTabs(tab1, tab2);
        }
        /// <summary>
        /// Page value 0 is the home state here. Three mutually exclusive cases are handled: page to
        /// home, home to page, and page to a different page. Home to home, or a page to itself,
        /// runs none of them but still reaches the shared steps after them. thread indexes the
        /// target page's conversations list and must be in range.
        /// </summary>
        public void SwitchToPageAndThread(TerminalPage page, int thread)
        {
            Animator anim = GetComponent<Animator>();
            TerminalPage lastPage = currentPage;
            if (lastPage != 0 && page == 0)
            {
                // Restores the home screen's scale; the page-to-page branch shrinks it to 0.001 on
                // every axis.
                if (homeScreen != null)
                {
                    homeScreen.transform.localScale = new Vector3(0.27871f, 0.27871f, 0.001f);
                }
                anim.SetBool("Home", true);
                if (axiomCircle)
                {
                    axiomCircle.SetBool("Fade Out", false);
                }
                PlaySound(cue_goingToHomeScreenSound, timer_goingToHomeScreenSound);

                if (homeOpenEvent != null)
                {
                    homeOpenEvent.Invoke();
                }
            }
            // Header and dummy header both get the target page, because no previous page title
            // needs to slide out.
            if (lastPage == 0 && page != 0)
            {
                SetTabsByCurrentPage(page);
                SetHeaders(page, page);
                anim.SetBool("Home", false);
                if (axiomCircle)
                {
                    axiomCircle.SetBool("Fade Out", true);
                }

                // On this path only the target page's links are enabled.
                emails.SetLinksActive(page == TerminalPage.email);
                notes.SetLinksActive(page == TerminalPage.note);
                ims.SetLinksActive(page == TerminalPage.im);

                emails.SwitchToBody(page == TerminalPage.email);
                notes.SwitchToBody(page == TerminalPage.note);
                ims.SwitchToBody(page == TerminalPage.im);

                // Invoke finds the method by name, so ActivateHidden must keep that name; the
                // hidden objects come back one second after the transition starts.
                Invoke("ActivateHidden", 1);
                PlaySound(cue_goingToPageSound, timer_homeScreenToPage);

                switch (page)
                {
                    case TerminalPage.email:
                        if (emailOpenEvent != null)
                        {
                            emailOpenEvent.Invoke();
                        }
                        break;
                    case TerminalPage.im:
                        if (imOpenEvent != null)
                        {
                            imOpenEvent.Invoke();
                        }
                        break;
                    case TerminalPage.note:
                        if (notesOpenEvent != null)
                        {
                            notesOpenEvent.Invoke();
                        }
                        break;
                }
            }
            // page != currentPage is the same test as page != lastPage here, because currentPage
            // is updated only at the end.
            if (lastPage != 0 && page != currentPage && page != 0)
            {
                if (homeScreen != null)
                {
                    homeScreen.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
                }
                // The header shows the new page and the dummy header shows the page being left.
                SetHeaders(page, currentPage);
                if (axiomCircle)
                {
                    axiomCircle.SetBool("Fade Out", true);
                }
                // The dummies must copy the sidebar before SetTabsByCurrentPage overwrites its
                // sprites and buttons; copying afterwards would copy the new tabs and the slide
                // would show no change.
                SetDummyTabs();
                SetTabsByCurrentPage(page);
                anim.SetTrigger("SlideTabs");

                emails.SwitchToBody(page == TerminalPage.email);
                notes.SwitchToBody(page == TerminalPage.note);
                ims.SwitchToBody(page == TerminalPage.im);

                // During this transition links stay enabled on both the outgoing and the incoming
                // page.
                emails.SetLinksActive(page == TerminalPage.email || currentPage == TerminalPage.email);
                notes.SetLinksActive(page == TerminalPage.note || currentPage == TerminalPage.note);
                ims.SetLinksActive(page == TerminalPage.im || currentPage == TerminalPage.im);

                PlaySound(cue_pageToPageSound, timer_pageToPageSound);

                switch (page)
                {
                    case TerminalPage.email:
                        if (emailOpenEvent != null)
                        {
                            emailOpenEvent.Invoke();
                        }
                        break;
                    case TerminalPage.im:
                        if (imOpenEvent != null)
                        {
                            imOpenEvent.Invoke();
                        }
                        break;
                    case TerminalPage.note:
                        if (notesOpenEvent != null)
                        {
                            notesOpenEvent.Invoke();
                        }
                        break;
                }
            }
            // Each arrival at a non-home page hides every thread on all three pages and then shows
            // only the chosen thread on the target page; for example (TerminalPage.im, 2)
            // activates ims.conversations[2]. A page whose conversations list is null shows
            // nothing.
            if (page != 0)
            {
                emails.HideAllConversations();
                ims.HideAllConversations();
                notes.HideAllConversations();

                if (page == TerminalPage.im && ims.conversations != null)
                    ims.conversations[thread].SetConversationActive(page == TerminalPage.im);
                if (page == TerminalPage.email && emails.conversations != null)
                    emails.conversations[thread].SetConversationActive(page == TerminalPage.email);
                if (page == TerminalPage.note && notes.conversations != null)
                    notes.conversations[thread].SetConversationActive(page == TerminalPage.note);
            }

            // currentPage changes only after every branch test above has read the old value.
            currentPage = page;

            // Fading components are told to rescan their children after objects were shown or
            // hidden above; the root's own component is fetched separately from those in its
            // children.
            if (GetComponent<CanvasAlphaChildren>())
            {
                GetComponent<CanvasAlphaChildren>().RescanForChildren();
            }
            foreach (CanvasAlphaChildren child in GetComponentsInChildren<CanvasAlphaChildren>())
            {
                child.RescanForChildren();
            }
            // The message scroll content returns to its anchored origin on every switch, home
            // included.
            messageContent.anchoredPosition = Vector2.zero;
        }

        /// <summary>
        /// Both lookups go through GetTabIcon, so a page with no icon entry falls back to icons[0].
        /// </summary>
        private void SetHeaders(TerminalPage header, TerminalPage headerDummy)
        {
            IconSprite iconHeader = GetTabIcon(header);
            IconSprite iconHeaderDummy = GetTabIcon(headerDummy);

            foreach (TerminalNode node in parts)
            {
                node.SetTextAndSprites(iconHeader.pageTitle, iconHeader.icon, NodeParts.header);
                node.SetTextAndSprites(iconHeaderDummy.pageTitle, iconHeaderDummy.icon, NodeParts.headerDummy);
            }
        }

        private void SetDummyTabs()
        {
            sideBarDummyA.CopyToDummy();
            sideBarDummyB.CopyToDummy();
        }

        /// <summary>
        /// Set true by StartTerminal and false by CloseTerminal, and read through TerminalRunning.
        /// </summary>
        bool terminalRunning;

        public CanvasAlphaChildren bodyA;
        public CanvasAlphaChildren bodyB;

        public bool TerminalRunning { get { return terminalRunning; } }

        /// <summary>
        /// openEvent fires before the flag is set and before the home switch, so its listeners
        /// still see terminalRunning as false.
        /// </summary>
        public void StartTerminal()
        {
            if (openEvent != null)
            {
                openEvent.Invoke();
            }
            terminalRunning = true;
            SwitchToPageAndThread(TerminalPage.home, 0);

        }

        /// <summary>
        /// Home is set on the animator directly because SwitchToPageAndThread sets it only when
        /// leaving a page; closing while already home would otherwise leave the animator unchanged.
        /// </summary>
        public void CloseTerminal()
        {
            if (closeEvent != null)
            {
                closeEvent.Invoke();
            }
            terminalRunning = false;

            Animator anim = GetComponent<Animator>();
            anim.SetBool("Home", true);
            SwitchToPageAndThread(TerminalPage.home, 0);
            if (axiomCircle)
            {
                axiomCircle.SetBool("Break", false);
            }
        }

        /// <summary>
        /// Each indexer entry selects the nth email, im or note element in document order. Pages
        /// are filled emails first, then ims, then notes. XmlNodeList.Item returns null for an
        /// index past the last element.
        /// </summary>
        public void ParseLocalized(TextAsset ta)
        {
            System.Xml.XmlNode currentNode;
            System.Xml.XmlDocument xmlRoot = new System.Xml.XmlDocument();
            xmlRoot.LoadXml(ta.text);
            for (int i = 0; i < emailsIndexer.Length; i++)
            {
                currentNode = xmlRoot.GetElementsByTagName("email").Item(emailsIndexer[i]);
                ParseConversationLocalized(currentNode, emails, TerminalPage.email, xmlRoot);
            }

            for (int j = 0; j < imsIndexer.Length; j++)
            {
                currentNode = xmlRoot.GetElementsByTagName("im").Item(imsIndexer[j]);
                ParseConversationLocalized(currentNode, ims, TerminalPage.im, xmlRoot);
            }

            for (int k = 0; k < notesIndexer.Length; k++)
            {
                currentNode = xmlRoot.GetElementsByTagName("note").Item(notesIndexer[k]);
                ParseConversationLocalized(currentNode, notes, TerminalPage.note, xmlRoot);
            }
        }
        /// <summary>
        /// Builds one conversation from a localized element. Child elements whose names match a
        /// NodeParts member fill the tab, using the conversation's Spacing and Font children;
        /// Spacing is parsed with invariant culture so its decimal point reads the same in every
        /// locale. Non-note conversations take messageCount consecutive msg elements starting at
        /// messageIndex, counted across the whole document; for example messageIndex 4 with
        /// messageCount 2 uses msg items 4 and 5. Notes take only the msg at messageIndex.
        /// </summary>
        void ParseConversationLocalized(System.Xml.XmlNode xml, ConversationsPage page, TerminalPage pageIdentifier, System.Xml.XmlDocument xmlDoc)
        {
            Conversation convo = page.CreateConversation(this, pageIdentifier);

            // Every child, Spacing and Font included, is offered to the tab; a name with no
            // matching text part changes nothing.
            for (int i = 0; i < xml.ChildNodes.Count; i++)
            {
                convo.tab.SetTextLocalized(xml.ChildNodes.Item(i).InnerText, xml.ChildNodes.Item(i).Name, float.Parse(xml["Spacing"].InnerText, System.Globalization.CultureInfo.InvariantCulture), int.Parse(xml["Font"].InnerText));
            }

            System.Xml.XmlNode messageNode;
            TerminalNode messagePage;
            if (xml.Name != "note")
            {
                for (int j = 0; j < int.Parse(xml["messageCount"].InnerText); j++)
                {
                    messageNode = xmlDoc.GetElementsByTagName("msg").Item((int.Parse(xml["messageIndex"].InnerText) + j));
                    messagePage = page.CreateMessage(convo);
                    
                    for (int h = 0; h < messageNode.ChildNodes.Count; h++)
                    {
                        if (messageNode.ChildNodes.Item(h).Name == "content")
                        {
                            // The content child goes to the innerText part with a leading newline
                            // and uses the content spacing and font; every other child is matched
                            // by its own element name and uses the title spacing and font.
                            messagePage.SetTextLocalized(messageNode.ChildNodes.Item(h).InnerText.Insert(0, "\n"), "innerText", float.Parse(messageNode["ContentSpacing"].InnerText, System.Globalization.CultureInfo.InvariantCulture), int.Parse(messageNode["ContentFont"].InnerText));
                        }
                        else
                        {
                            messagePage.SetTextLocalized(messageNode.ChildNodes.Item(h).InnerText, messageNode.ChildNodes.Item(h).Name, float.Parse(messageNode["TitleSpacing"].InnerText, System.Globalization.CultureInfo.InvariantCulture), int.Parse(messageNode["TitleFont"].InnerText));
                        }
                        // Only instant messages set an author icon: the first CharacterIcon under
                        // the message, inactive ones included, receives the author text.
                        if (xml.Name == "im" && messageNode.ChildNodes.Item(h).Name == "author")
                        {
                            messagePage.gameObject.GetComponentInChildren<CharacterIcon>(true).SetCharIcon(messageNode.ChildNodes.Item(h).InnerText);
                        }
                    }
                    // Messages are appended in msg order.
                    convo.messages.Add(messagePage);
                }
            }
            else
            {
                // A note always holds exactly one message, so messageCount is not read.
                messageNode = xmlDoc.GetElementsByTagName("msg").Item(int.Parse(xml["messageIndex"].InnerText));
                messagePage = page.CreateMessage(convo);

                for (int h = 0; h < messageNode.ChildNodes.Count; h++)
                {
                    if (messageNode.ChildNodes.Item(h).Name == "content")
                    {
                        messagePage.SetTextLocalized(messageNode.ChildNodes.Item(h).InnerText.Insert(0, "\n"), "innerText", float.Parse(messageNode["ContentSpacing"].InnerText, System.Globalization.CultureInfo.InvariantCulture), int.Parse(messageNode["ContentFont"].InnerText));
                    }
                    else
                    {
                        messagePage.SetTextLocalized(messageNode.ChildNodes.Item(h).InnerText, messageNode.ChildNodes.Item(h).Name, float.Parse(messageNode["TitleSpacing"].InnerText, System.Globalization.CultureInfo.InvariantCulture), int.Parse(messageNode["TitleFont"].InnerText));
                    }
                }
                convo.messages.Add(messagePage);
            }
        }

        /// <summary>
        /// Builds one conversation from attribute-based XML. Each attribute name must be a
        /// NodeParts member name, since System.Enum.Parse throws for any other name, and its value
        /// goes to the tab part of that type.
        /// </summary>
        void ParseConversation(System.Xml.XmlNode xml, ConversationsPage page, TerminalPage pageIdentifier)
        {
            Conversation convo = page.CreateConversation(this, pageIdentifier);

            for (int i = 0; i < xml.Attributes.Count; i++)
            {
                convo.tab.SetText(xml.Attributes.Item(i).Value, (NodeParts)System.Enum.Parse(typeof(NodeParts), xml.Attributes.Item(i).Name));
            }

            System.Xml.XmlNodeList messages = xml.ChildNodes;

            // If the first child is text or a b or i element, the conversation itself is a single
            // message whose body is all its inner text; otherwise each child is treated as a
            // separate message element. An empty conversation also takes the single-message path.
            if (messages.Count >= 1 && messages.Item(0).Name != "#text" && messages.Item(0).Name != "b" && messages.Item(0).Name != "i")
            {
                for (int i2 = 0; i2 < messages.Count; i2++)
                {
                    System.Xml.XmlNode messageNode = messages.Item(i2);
                    TerminalNode messagePage = page.CreateMessage(convo);

                    for (int j = 0; j < messageNode.Attributes.Count; j++)
                    {
                        messagePage.SetText(messageNode.Attributes.Item(j).Value, (NodeParts)System.Enum.Parse(typeof(NodeParts), messageNode.Attributes.Item(j).Name));

                        // For instant messages each attribute value of the message is passed to
                        // SetCharIcon in turn, in attribute order.
                        if (xml.Name == "im")
                        {
                            messagePage.gameObject.GetComponentInChildren<CharacterIcon>(true).SetCharIcon(messageNode.Attributes.Item(j).Value);
                        }
                    }

                    // The body is the message's whole inner text, with one leading and one
                    // trailing newline removed by CleanString.
                    messagePage.SetText(CleanString(messageNode.InnerText), NodeParts.innerText);

                    convo.messages.Add(messagePage);
                }
            }
            else
            {
                // The conversation's own attributes fill both its tab and this single message.
                TerminalNode messagePage = page.CreateMessage(convo);
                for (int j = 0; j < xml.Attributes.Count; j++)
                {
                    messagePage.SetText(xml.Attributes.Item(j).Value, (NodeParts)System.Enum.Parse(typeof(NodeParts), xml.Attributes.Item(j).Name));
                }
                messagePage.SetText(CleanString(xml.InnerText), NodeParts.innerText);
                convo.messages.Add(messagePage);
            }
        }

        /// <summary>
        /// Reads only the first terminal element, whose first attribute names the terminal's own
        /// character. Its child elements are sent by name to the email, im or note page in document
        /// order, and children with any other name are skipped.
        /// </summary>
        public void Parse(TextAsset ta)
        {
            System.Xml.XmlDocument xmlRoot = new System.Xml.XmlDocument();
            xmlRoot.LoadXml(ta.text);
            
            System.Xml.XmlNode xml = xmlRoot.GetElementsByTagName("terminal").Item(0);
            StoryCharacters.StoryCharacter selfCharacter = StoryCharacters.GetCharacterFromString(CleanString(xml.Attributes.Item(0).Value));
            string selfName = StoryCharacters.GetCharacterName(selfCharacter);

            var nodes = xml.GetEnumerator();
            while (nodes.MoveNext())
            {
                System.Xml.XmlNode node = nodes.Current as System.Xml.XmlNode;

                switch (node.Name)
                {
                    case "email":
                        ParseConversation(node, emails, TerminalPage.email);
                        break;
                    case "im":
                        ParseConversation(node, ims, TerminalPage.im);
                        break;
                    case "note":
                        ParseConversation(node, notes, TerminalPage.note);
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the first icon entry whose page matches, otherwise icons[0]; an empty icons
        /// array throws IndexOutOfRangeException.
        /// </summary>
        IconSprite GetTabIcon(TerminalPage page)
        {
            foreach (IconSprite sprite in icons)
            {
                if (sprite.page == page) return sprite;
            }
            return icons[0];
        }

        /// <summary>
        /// Besides setting the sprites, this points the dummy buttons at tab1 and tab2, so clicking
        /// a side tab opens that page.
        /// </summary>
        void SetTabs(TerminalPage tab1, TerminalPage tab2)
        {
            Sprite icon1 = GetTabIcon(tab1).icon;
            Sprite icon2 = GetTabIcon(tab2).icon;

            foreach (TerminalNode node in parts)
            {
                node.SetSprites(icon1, NodeParts.pagebar1);
                node.SetSprites(icon2, NodeParts.pagebar2);
            }

            sideBarDummyA.SetButton(this, tab1);
            sideBarDummyB.SetButton(this, tab2);
        }

        /// <summary>
        /// Returns the literal "NULL" for a missing node (GetInnerText also does so for empty
        /// text), otherwise the cleaned value.
        /// </summary>
        private string GetValue(System.Xml.XmlNode xmlNode)
        {
            if (xmlNode == null)
            {
                return "NULL";
            }
            return CleanString(xmlNode.Value);
        }

        private string GetInnerText(System.Xml.XmlNode xmlNode)
        {
            if (xmlNode == null || xmlNode.InnerText == string.Empty)
            {
                return "NULL";
            }
            return CleanString(xmlNode.InnerText);
        }

        /// <summary>
        /// Removes at most one newline from each end and leaves all other whitespace. Examples:
        /// "\nHi\n" gives "Hi" and "\nHi" gives "Hi"; the one-character "\n" skips the first test
        /// and returns the empty string. A null argument throws.
        /// </summary>
        private string CleanString(string x)
        {
            if(x.Length == 0) { return x; }

            if(x.Length > 1 && x[0] == '\n' && x[x.Length -1] == '\n')
            {
                return x.Substring(1, x.Length - 2);
            }
            if(x[0] == '\n')
            {
                return x.Substring(1);
            }
            if(x[x.Length -1] == '\n')
            {
                return x.Substring(0, x.Length - 1);
            }
            return x;
        }

        /// <summary>
        /// The clicked button's TerminalNode is compared with every conversation tab on all three
        /// pages; a conversation whose tab is that node is shown and every other one is hidden.
        /// </summary>
        public void ShowConversation(TerminalButton terminalButton)
        {
            TerminalNode termNode = terminalButton.GetComponent<TerminalNode>();
            CheckForConversation(termNode, emails);
            CheckForConversation(termNode, ims);
            CheckForConversation(termNode, notes);
        }

        /// <summary>
        /// The comparison is by reference, so the button must be the conversation's own tab node.
        /// </summary>
        private void CheckForConversation(TerminalNode terminalButton, ConversationsPage convoPage)
        {
            foreach (Conversation convo in convoPage.conversations)
            {
                convo.SetConversationActive(convo.tab == terminalButton);
            }
        }

        /// <summary>
        /// Turns every listed object back on, via the delayed Invoke in the home-to-page
        /// transition.
        /// </summary>
        void ActivateHidden()
        {
            foreach (GameObject g in notHomeScreenObjects)
            {
                g.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Tags a UI element with a NodeParts type so TerminalNode can find it by type; part is a
    /// reference, so setting it through a struct copy in a foreach still changes the shared
    /// component.
    /// </summary>
    [System.Serializable]
    public struct NodeSprite
    {
        [SerializeField]
        NodeParts type;
        [SerializeField]
        public UnityEngine.UI.Image part;

        public NodeSprite(NodeParts type, UnityEngine.UI.Image part)
        {
            this.type = type;
            this.part = part;
        }
        public NodeParts Type { get { return type; } }

        public void SetSprite(Sprite sprite)
        {
            part.sprite = sprite;
        }
    }
    [System.Serializable]
    public struct NodeText
    {
        [SerializeField]
        NodeParts type;
        [SerializeField]
        public UnityEngine.UI.Text part;

        public NodeText(NodeParts type, UnityEngine.UI.Text part)
        {
            this.type = type;
            this.part = part;
        }
        public NodeParts Type { get { return type; } }

        public void SetText(string text)
        {
            part.text = text;
        }

        /// <summary>
        /// This overload also sets line spacing and font size, as the localized parsing path needs.
        /// </summary>
        public void SetText(string text, float spacing, int font)
        {
            part.text = text;
            part.lineSpacing = spacing;
            part.fontSize = font;
        }
    }
    /// <summary>
    /// Lets a whole GameObject be toggled by part type through TerminalNode.SetActive.
    /// </summary>
    [System.Serializable]
    public struct NodeGameObject
    {
        [SerializeField]
        NodeParts type;
        [SerializeField]
        public GameObject part;

        public NodeGameObject(NodeParts type, GameObject part)
        {
            this.type = type;
            this.part = part;
        }
        public NodeParts Type { get { return type; } }
    }
    /// <summary>
    /// Holds the typed sprite, text and object parts of one terminal element. Setters update every
    /// entry whose type matches, so parts sharing a type change together, and a type with no entry
    /// changes nothing.
    /// </summary>
    public class TerminalNode : MonoBehaviour
    {
        [SerializeField]
        NodeSprite[] sprites;
        [SerializeField]
        NodeText[] texts;
        [SerializeField]
        NodeGameObject[] objects;

        public NodeGameObject[] Objects
        {
            get { return objects; }
        }

        /// <summary>
        /// Copies sprites and texts by array index, so both nodes must list matching parts in the
        /// same order; if either array length differs it logs an error and copies nothing. Objects
        /// are not copied.
        /// </summary>
        public void CopyOnto(TerminalNode toNode)
        {
            if (sprites.Length != toNode.sprites.Length || texts.Length != toNode.texts.Length)
            {
                Debug.LogError("Terminal Nodes cannot copy because they have diffrent length arrays");
            }
            else
            {
                for (int i = 0; i < sprites.Length; i++)
                {
                    toNode.sprites[i].SetSprite(sprites[i].part.sprite);
                }
                for (int i = 0; i < texts.Length; i++)
                {
                    toNode.texts[i].SetText(texts[i].part.text);
                }
            }
        }

        public void SetText(string text, NodeParts partType)
        {
            if (texts != null)
                foreach (NodeText part in texts)
                {
                    if (part.Type == partType)
                    {
                        part.SetText(text);
                    }
                }
        }

        /// <summary>
        /// Matches by enum member name, so the XML element name must equal it exactly; for example
        /// "innerText" matches NodeParts.innerText.
        /// </summary>
        public void SetTextLocalized(string text, string partType, float spacing, int font)
        {
            if (texts != null)
                foreach (NodeText part in texts)
                {
                    if (part.Type.ToString() == partType)
                    {
                        part.SetText(text, spacing, font);
                    }
                }
        }

        public void SetSprites(Sprite sprite, NodeParts partType)
        {
            if (sprites != null)
                foreach (NodeSprite part in sprites)
                {
                    if (part.Type == partType)
                    {
                        part.SetSprite(sprite);
                    }
                }
        }

        public void SetTextAndSprites(string text, Sprite sprite, NodeParts partType)
        {
            SetText(text, partType);
            SetSprites(sprite, partType);
        }

        /// <summary>
        /// Every sprite part whose GameObject has a CharacterIcon gets the character; the
        /// assignment inside the if fetches the component and tests it in one step.
        /// </summary>
        public void SetCharacterIcons(StoryCharacters.StoryCharacter character, NodeParts partType)
        {
            foreach (NodeSprite sprite in sprites)
            {
                CharacterIcon charIcon;
                if (charIcon = sprite.part.GetComponent<CharacterIcon>())
                {
                    charIcon.SetIcon = character;
                }
            }
        }

        /// <summary>
        /// Toggles the GameObject behind each matching text, sprite and object part; a null array
        /// is skipped.
        /// </summary>
        public void SetActive(bool active, NodeParts partType)
        {
            if (texts != null)
                foreach (NodeText part in texts)
                {
                    if (part.Type == partType)
                    {
                        part.part.gameObject.SetActive(active);
                    }
                }
            if (sprites != null)
                foreach (NodeSprite part in sprites)
                {
                    if (part.Type == partType)
                    {
                        part.part.gameObject.SetActive(active);
                    }
                }
            if (objects != null)
                foreach (NodeGameObject part in objects)
                {
                    if (part.Type == partType)
                    {
                        part.part.SetActive(active);
                    }
                }
        }
    }
}
