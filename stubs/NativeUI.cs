// Small working replacement of the NativeUI menu library: only the members the scripts call.
// The game's renderer is not here, so a visible menu is drawn to standard output.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GTA;

namespace NativeUI
{
	public delegate void ItemSelectEvent(UIMenu sender, UIMenuItem selectedItem, int index);

	public class UIMenuItem
	{
		internal readonly string text, description;
		public UIMenuItem(string text, string description) { this.text = text; this.description = description; }
	}

	public class UIMenu
	{
		readonly string title, subtitle;
		readonly List<UIMenuItem> items = new List<UIMenuItem>();
		int selected;
		public bool Visible { get; set; }
		public event ItemSelectEvent OnItemSelect;

		public UIMenu(string title, string subtitle) { this.title = title; this.subtitle = subtitle; }

		public void AddItem(UIMenuItem item) { items.Add(item); }

		internal void Process()
		{
			if (Game.IsKeyPressed(Keys.Up))
				selected = (selected + items.Count - 1) % items.Count;
			if (Game.IsKeyPressed(Keys.Down))
				selected = (selected + 1) % items.Count;
			if (Game.IsKeyPressed(Keys.Return))
				OnItemSelect?.Invoke(this, items[selected], selected);
			Console.WriteLine(title + Environment.NewLine + subtitle);
			for (int i = 0; i < items.Count; i++)
				Console.WriteLine((i == selected ? "> " : "  ") + items[i].text);
			Console.WriteLine(items[selected].description);
		}
	}

	public class MenuPool
	{
		readonly List<UIMenu> menus = new List<UIMenu>();

		public void Add(UIMenu menu) { menus.Add(menu); }

		public void ProcessMenus() { menus.FindAll(menu => menu.Visible).ForEach(menu => menu.Process()); }
	}
}
