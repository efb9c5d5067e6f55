// Part of the stand-in HTML engine (see WebBrowser.cs): the page's elements and its document, with
// IE's meaning of the attributes that the settings tool reads and writes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Mono.WebBrowser.DOM;

#pragma warning disable 67

namespace Mono.WebKit
{
    public class Element : IElement
    {
        internal readonly Dictionary<string, string> attributes = new Dictionary<string, string>();
        internal readonly Elements all = new Elements();
        private readonly string tag;
        // The control that shows this element on the page, if any.
        private Control control;

        public Element(string tag)
        {
            this.tag = tag;
        }

        internal Control Input()
        {
            // Only the checkbox type gets its own control here; every other input, whatever its
            // type, becomes a TextBox, where a browser draws radio buttons, buttons and the like
            // as such.
            if (GetAttribute("type").ToLowerInvariant() == "checkbox") {
                attributes["checked"] = HasAttribute("checked") ? "True" : "False";
                CheckBox box = new CheckBox();
                box.AutoSize = true;
                box.Enabled = !HasAttribute("disabled");
                box.CheckedChanged += (sender, e) => attributes["checked"] = box.Checked ? "True" : "False";
                control = box;
            } else {
                TextBox field = new TextBox();
                field.TextChanged += (sender, e) => attributes["value"] = field.Text;
                control = field;
            }
            Show();
            return control;
        }

        private void Show()
        {
            if (control is CheckBox box) {
                box.Checked = GetAttribute("checked") == "True";
            } else if (control != null) {
                control.Text = GetAttribute("value");
            }
        }

        public string GetAttribute(string name)
        {
            string value;
            return attributes.TryGetValue(name.ToLowerInvariant(), out value) ? value : "";
        }

        public bool HasAttribute(string name) => attributes.ContainsKey(name.ToLowerInvariant());

        public void SetAttribute(string name, string value)
        {
            name = name.ToLowerInvariant();
            // As in IE, "checked" checks a box and "" clears it.
            if (name == "checked") {
                value = value == "" ? "False" : "True";
            }
            attributes[name] = value;
            Show();
        }

        // What the page's scripts read and write as an element's value.
        public string Value { get => GetAttribute("value"); set => SetAttribute("value", value); }

        /// <summary>
        /// Only the document's root element gets a filled list, holding every element of the page
        /// in one flat list; any other element gives an empty list, unlike a real DOM, where this
        /// holds the element's descendants.
        /// </summary>
        public IElementCollection All => all;
        public string TagName => tag.ToUpperInvariant();

        protected static NotSupportedException NotSupported() => new NotSupportedException();

        /// <summary>
        /// Each of these throws NotSupportedException here, where a real element carries out the
        /// call.
        /// </summary>
        public IElement AppendChild(IElement child) => throw NotSupported();
        public INode AppendChild(INode child) => throw NotSupported();
        public void Blur() => throw NotSupported();
        public void Focus() => throw NotSupported();
        public IElementCollection GetElementsByTagName(string id) => throw NotSupported();
        public void ScrollIntoView(bool alignWithTop) => throw NotSupported();
        public void AttachEventHandler(string eventName, Delegate handler) => throw NotSupported();
        public void AttachEventHandler(string eventName, EventHandler handler) => throw NotSupported();
        public void DetachEventHandler(string eventName, Delegate handler) => throw NotSupported();
        public void DetachEventHandler(string eventName, EventHandler handler) => throw NotSupported();
        public void FireEvent(string eventName) => throw NotSupported();
        public INode InsertBefore(INode newChild, INode refChild) => throw NotSupported();
        public INode RemoveChild(INode child) => throw NotSupported();
        public INode ReplaceChild(INode newChild, INode oldChild) => throw NotSupported();
        public IElementCollection Children => throw NotSupported();
        public int ClientHeight => throw NotSupported();
        public int ClientWidth => throw NotSupported();
        public Stream ContentStream => throw NotSupported();
        public bool Disabled { get => throw NotSupported(); set => throw NotSupported(); }
        public string InnerHTML { get => throw NotSupported(); set => throw NotSupported(); }
        public string InnerText { get => throw NotSupported(); set => throw NotSupported(); }
        public int OffsetHeight => throw NotSupported();
        public int OffsetLeft => throw NotSupported();
        public IElement OffsetParent => throw NotSupported();
        public int OffsetTop => throw NotSupported();
        public int OffsetWidth => throw NotSupported();
        public string OuterHTML { get => throw NotSupported(); set => throw NotSupported(); }
        public string OuterText { get => throw NotSupported(); set => throw NotSupported(); }
        public int ScrollHeight => throw NotSupported();
        public int ScrollLeft { get => throw NotSupported(); set => throw NotSupported(); }
        public int ScrollTop { get => throw NotSupported(); set => throw NotSupported(); }
        public int ScrollWidth => throw NotSupported();
        public string Style { get => throw NotSupported(); set => throw NotSupported(); }
        public int TabIndex { get => throw NotSupported(); set => throw NotSupported(); }
        public IntPtr AccessibleObject => throw NotSupported();
        public IAttributeCollection Attributes => throw NotSupported();
        public INodeList ChildNodes => throw NotSupported();
        public INode FirstChild => throw NotSupported();
        public INode LastChild => throw NotSupported();
        public string LocalName => throw NotSupported();
        public INode Next => throw NotSupported();
        public IDocument Owner => throw NotSupported();
        public INode Parent => throw NotSupported();
        public INode Previous => throw NotSupported();
        public NodeType Type => throw NotSupported();

        /// <summary>
        /// None of these events is ever raised here, where a real page raises them on user input.
        /// </summary>
        public event NodeEventHandler Click, DoubleClick, KeyDown, KeyPress, KeyUp, MouseDown, MouseEnter,
            MouseLeave, MouseMove, MouseOver, MouseUp, OnBlur, OnFocus;
    }

    public class Document : Element, IDocument
    {
        internal readonly Element root = new Element("html");
        private readonly string url;

        public Document(string url) : base("#document")
        {
            this.url = url;
        }

        // What the page's scripts call as document.getElementsByName.
        public Elements GetElementsByName(string name)
        {
            Elements found = new Elements();
            // The list is a copy made at the call, unlike the DOM's live NodeList.
            found.AddRange(root.all.FindAll(element => element.GetAttribute("name") == name));
            return found;
        }

        public IElement DocumentElement => root;
        public string Url => url;

        public IAttribute CreateAttribute(string name) => throw NotSupported();
        public IElement CreateElement(string tagName) => throw NotSupported();
        public IElement GetElement(int x, int y) => throw NotSupported();
        public IElement GetElementById(string id) => throw NotSupported();
        public string InvokeScript(string script) => throw NotSupported();
        public void Write(string text) => throw NotSupported();
        public IElement Active => throw NotSupported();
        public string ActiveLinkColor { get => throw NotSupported(); set => throw NotSupported(); }
        public IElementCollection Anchors => throw NotSupported();
        public IElementCollection Applets => throw NotSupported();
        public string BackColor { get => throw NotSupported(); set => throw NotSupported(); }
        public string Background { get => throw NotSupported(); set => throw NotSupported(); }
        public IElement Body => throw NotSupported();
        public string Charset { get => throw NotSupported(); set => throw NotSupported(); }
        public string Cookie { get => throw NotSupported(); set => throw NotSupported(); }
        public IDocumentType DocType => throw NotSupported();
        public string Domain => throw NotSupported();
        public string ForeColor { get => throw NotSupported(); set => throw NotSupported(); }
        public IElementCollection Forms => throw NotSupported();
        public IElementCollection Images => throw NotSupported();
        public IDOMImplementation Implementation => throw NotSupported();
        public string LinkColor { get => throw NotSupported(); set => throw NotSupported(); }
        public IElementCollection Links => throw NotSupported();
        public IStylesheetList Stylesheets => throw NotSupported();
        public string Title { get => throw NotSupported(); set => throw NotSupported(); }
        public string VisitedLinkColor { get => throw NotSupported(); set => throw NotSupported(); }
        public IWindow Window => throw NotSupported();

        public event EventHandler LoadStopped;
    }

    public class Elements : List<Element>, IElementCollection
    {
        IElement IElementCollection.this[int index] { get => this[index]; set => throw new NotSupportedException(); }
        INode INodeList.this[int index] { get => this[index]; set => throw new NotSupportedException(); }
    }
}
