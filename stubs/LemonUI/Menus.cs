// Stand-in for LemonUI: a working menu model. ObjectPool.Process takes the visible menus' input from
// the frontend controls through the GTA stand-in, raises the item events, and draws each visible menu
// as text lines that the host's state print shows.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GTA;
using GTA.Native;
using LemonUI.Elements;
using LemonUI.Menus;

namespace LemonUI
{
    public class ObjectPool
    {
        readonly List<NativeMenu> menus = new List<NativeMenu>();

        public void Add(NativeMenu menu)
        {
            if (!menus.Contains(menu)) { menus.Add(menu); }
        }

        public void Process()
        {
            foreach (NativeMenu menu in menus.Where(m => m.Visible).ToList()) { menu.Process(); }
        }
    }
}

namespace LemonUI.Elements
{
    public class ScaledRectangle { public Color Color { get; set; } }
    public class ScaledText
    {
        public bool Shadow { get; set; }
        public GTA.UI.Font Font { get; set; }
    }
}

namespace LemonUI.Scaleform { internal class BigMessage { } }
namespace LemonUI.TimerBars.Items { internal class TimerBarItem { } }

namespace LemonUI.Menus
{
    public delegate void SelectedEventHandler(object sender, SelectedEventArgs e);
    public delegate void ItemChangedEventHandler<T>(object sender, ItemChangedEventArgs<T> e);

    public class SelectedEventArgs : System.EventArgs { }
    public class ItemChangedEventArgs<T> : System.EventArgs { }

    public class NativeMenu
    {
        const int Up = 172, Down = 173, Left = 174, Right = 175, Accept = 201, Cancel = 202;
        static readonly int[] Frontend = { Up, Down, Left, Right, Accept, Cancel };

        bool visible;
        int shownFrame = -1;
        readonly List<NativeItem> items = new List<NativeItem>();

        public NativeMenu(string title) : this(title, "") { }
        public NativeMenu(string title, string subtitle)
        {
            Title = title;
            Name = subtitle;
        }

        public string Title { get; set; }
        /// <summary>The subtitle shown under the banner.</summary>
        public string Name { get; set; }
        /// <summary>
        /// Width is only stored here, and the text drawing ignores it, unlike LemonUI, where it
        /// sets the width the menu is drawn at.
        /// </summary>
        public float Width { get; set; }
        public ScaledRectangle Banner { get; } = new ScaledRectangle();
        public ScaledText BannerText { get; } = new ScaledText();
        /// <summary>
        /// RotateCamera and UseMouse are stored and never read in this stub, whereas LemonUI acts
        /// on them while the menu is open.
        /// </summary>
        public bool RotateCamera { get; set; }
        public bool UseMouse { get; set; }
        public bool DisableControls { get; set; }
        public int SelectedIndex { get; private set; }
        public NativeMenu Parent { get; set; }

        /// <summary>A menu takes no input in the frame it was shown: the key that opened it is still down.</summary>
        public bool Visible
        {
            get => visible;
            set
            {
                if (value && !visible) { shownFrame = SHVDN.Sim.Frame; }
                visible = value;
            }
        }

        public event SelectedEventHandler SelectedIndexChanged;

        public void Add(NativeItem item) => items.Add(item);

        public NativeSubmenuItem AddSubMenu(NativeMenu menu)
        {
            var item = new NativeSubmenuItem(menu, this);
            Add(item);
            return item;
        }

        internal void Process()
        {
            if (DisableControls)
            {
                for (int control = 0; control < 360; control++)
                {
                    if (!Frontend.Contains(control)) { Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, control, true); }
                }
            }
            if (SHVDN.Sim.Frame != shownFrame) { TakeInput(); }
            if (Visible) { Draw(); }
        }

        static bool Pressed(int control) => Function.Call<bool>(Hash.IS_DISABLED_CONTROL_JUST_PRESSED, 0, control);

        void TakeInput()
        {
            NativeItem item = items.Count > 0 ? items[SelectedIndex] : null;
            if (item != null && Pressed(Up)) { Select((SelectedIndex + items.Count - 1) % items.Count); }
            else if (item != null && Pressed(Down)) { Select((SelectedIndex + 1) % items.Count); }
            else if (item != null && item.Enabled && Pressed(Left)) { item.GoLeft(); }
            else if (item != null && item.Enabled && Pressed(Right)) { item.GoRight(); }
            else if (item != null && item.Enabled && Pressed(Accept)) { item.Activate(); }
            else if (Pressed(Cancel))
            {
                Visible = false;
                if (Parent != null) { Parent.Visible = true; }
            }
        }

        void Select(int index)
        {
            SelectedIndex = index;
            SelectedIndexChanged?.Invoke(this, new SelectedEventArgs());
            items[index].RaiseSelected();
        }

        /// <summary>
        /// Each line is drawn as plain on-screen text here, where LemonUI draws a banner, item rows
        /// and the description with rectangles and sprites.
        /// </summary>
        void Draw()
        {
            Text($"menu: {Title} / {Name}");
            for (int i = 0; i < items.Count; i++)
            {
                Text((i == SelectedIndex ? "> " : "  ") + items[i].Title + items[i].State + (items[i].Enabled ? "" : " (disabled)"));
            }
            if (items.Count > 0 && items[SelectedIndex].Description != "") { Text("description: " + items[SelectedIndex].Description); }
        }

        static void Text(string line) =>
            new GTA.UI.TextElement(line, PointF.Empty, 0.35f, Color.White, GTA.UI.Font.ChaletLondon, GTA.UI.Alignment.Left) { Enabled = true }.Draw();
    }

    public class NativeItem
    {
        public NativeItem(string title) { Title = title; }
        public string Title { get; set; }
        public string Description { get; set; } = "";
        public bool Enabled { get; set; } = true;
        public event System.EventHandler Activated;
        public event SelectedEventHandler Selected;

        internal virtual string State => "";
        internal virtual void GoLeft() { }
        internal virtual void GoRight() { }
        internal virtual void Activate() => Activated?.Invoke(this, System.EventArgs.Empty);
        internal void RaiseSelected() => Selected?.Invoke(this, new SelectedEventArgs());
    }

    public class NativeCheckboxItem : NativeItem
    {
        public NativeCheckboxItem(string title, bool check) : base(title) { Checked = check; }
        public NativeCheckboxItem(string title, string description, bool check) : this(title, check) { Description = description; }
        public bool Checked { get; set; }
        public event System.EventHandler CheckboxChanged;

        internal override string State => Checked ? " [x]" : " [ ]";
        internal override void Activate()
        {
            Checked = !Checked;
            CheckboxChanged?.Invoke(this, System.EventArgs.Empty);
        }
    }

    /// <summary>A slider from 0 to its maximum.</summary>
    public class NativeSliderItem : NativeItem
    {
        int value;
        public NativeSliderItem(string title, int max, int value) : this(title, "", max, value) { }
        public NativeSliderItem(string title, string description, int max, int value) : base(title)
        {
            Description = description;
            Maximum = max;
            Value = value;
        }
        public int Maximum { get; }
        public int Value { get => value; set => this.value = Math.Max(0, Math.Min(Maximum, value)); }
        public event System.EventHandler ValueChanged;

        internal override string State => $" <{Value}/{Maximum}>";
        internal override void GoLeft() => Move(-1);
        internal override void GoRight() => Move(1);
        void Move(int step)
        {
            int old = Value;
            Value += step;
            if (Value != old) { ValueChanged?.Invoke(this, System.EventArgs.Empty); }
        }
    }

    public class NativeListItem<T> : NativeItem
    {
        readonly List<T> items;
        int index;
        public NativeListItem(string title, params T[] items) : base(title) { this.items = items.ToList(); }

        /// <summary>Setting an item that is not in the list is ignored.</summary>
        public T SelectedItem
        {
            get => items.Count > 0 ? items[index] : default(T);
            set { if (items.Contains(value)) { index = items.IndexOf(value); } }
        }
        public event ItemChangedEventHandler<T> ItemChanged;

        internal override string State => $" < {SelectedItem} >";
        internal override void GoLeft() => Move(items.Count - 1);
        internal override void GoRight() => Move(1);
        void Move(int step)
        {
            if (items.Count == 0) { return; }
            index = (index + step) % items.Count;
            ItemChanged?.Invoke(this, new ItemChangedEventArgs<T>());
        }
    }

    /// <summary>Activating it raises Activated, then shows its menu in place of the parent.</summary>
    public class NativeSubmenuItem : NativeItem
    {
        public NativeSubmenuItem(NativeMenu menu, NativeMenu parent) : base(menu.Name)
        {
            Menu = menu;
            Parent = parent;
        }
        public NativeMenu Menu { get; }
        public NativeMenu Parent { get; }

        internal override string State => " >>";
        internal override void Activate()
        {
            base.Activate();
            Parent.Visible = false;
            Menu.Parent = Parent;
            Menu.Visible = true;
        }
    }
}
