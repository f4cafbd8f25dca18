/*
 * Builds a LemonUI menu that edits the overlay settings. Each item is created once at type
 * initialisation, starting from the value stored in CameraManager.OverlaySettings. Every change is
 * written back to those settings, saved, and followed by Overlay.Load, so the next DrawOverlay
 * frame already uses the new value. Toggle shows or hides the menu, and on opening it pulls the
 * stored values back into the items through Reload. The tick handler processes the pool every
 * frame, which both draws the menu and handles its input.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data.Common;
using LemonUI.Scaleform;
using LemonUI.Menus;
using System.Windows.Forms;
using GTA;
using GTA.Native;
using DT = GTA.DrivingStyle;
using System.Drawing;
using GTA.Math;
using Control = System.Windows.Forms.Control;
using GTA.UI;
using LemonUI;
using LemonUI.Elements;
using LemonUI.TimerBars.Items;
using LemonUI.TimerBars;

namespace ViewPointV
{
    class OverlayMenu : Script
    {
        public static bool loaded = false;
        public static bool isOpen = false;
        public static NativeMenu MainOverlayMenu = new NativeMenu("~q~View~f~Point~w~V", "Overlay Settings");
        /// <summary>
        /// The pool has to be processed on every tick for the menu to appear at all; onTick does
        /// that.
        /// </summary>
        public static ObjectPool pool = new ObjectPool();
        /// <summary>
        /// These entries are the same two strings Overlay.Load compares, so the stored selection
        /// always maps to one of its textures.
        /// </summary>
        private static string[] logos = new string[] { "Axon", "Motorola" };
        public static NativeListItem<string> logo = new NativeListItem<string>("Logo", logos);
        /// <summary>
        /// Each slider runs from 0 to 50 and starts from the saved value, or from the same default
        /// that Overlay.Load uses. Offsets therefore cannot go negative, so the text and logo can
        /// only move left and down from their base positions.
        /// </summary>
        public static NativeSliderItem logoSize = new NativeSliderItem("Logo Scale", 50, CameraManager.OverlaySettings.GetValue<int>("SETTINGS", "logoSize", 24));
        public static NativeSliderItem offsetX2 = new NativeSliderItem("Logo X Offset", 50, CameraManager.OverlaySettings.GetValue<int>("SETTINGS", "offsetX2", 0));
        public static NativeSliderItem offsetY2 = new NativeSliderItem("Logo Y Offset", 50, CameraManager.OverlaySettings.GetValue<int>("SETTINGS", "offsetY2", 0));
        public static NativeSliderItem textSize = new NativeSliderItem("Text Scale", 50, CameraManager.OverlaySettings.GetValue<int>("SETTINGS", "textSize", 5));
        public static NativeSliderItem offsetX1 = new NativeSliderItem("Text X Offset", 50, CameraManager.OverlaySettings.GetValue<int>("SETTINGS", "offsetX1", 0));
        public static NativeSliderItem offsetY1 = new NativeSliderItem("Text Y Offset", 50, CameraManager.OverlaySettings.GetValue<int>("SETTINGS", "offsetY1", 0));

        /// <summary>
        /// Builds and registers the menu, hooks the per-tick pool processing, and attaches one
        /// handler per item.
        /// </summary>
        public OverlayMenu()
        {
            Load();
            Tick += onTick;
            //All Events:
            logo.ItemChanged += Logo_ItemChanged;
            logoSize.ValueChanged += LogoSize_ValueChanged;
            offsetX2.ValueChanged += OffsetX2_ValueChanged;
            offsetY2.ValueChanged += OffsetY2_ValueChanged;
            textSize.ValueChanged += TextSize_ValueChanged;
            offsetX1.ValueChanged += OffsetX1_ValueChanged;
            offsetY1.ValueChanged += OffsetY1_ValueChanged;
        }
        //Event Handlers:
        private void OffsetX1_ValueChanged(object sender, EventArgs e)
        {
            // Every slider handler follows the same order: store the value, save the settings
            // file, then call Overlay.Load so the cached fields pick up the change. The
            // description then shows the raw slider value.
            CameraManager.OverlaySettings.SetValue("SETTINGS", "offsetX1", offsetX1.Value);
            CameraManager.OverlaySettings.Save();
            Overlay.Load();
            offsetX1.Description = "Value: " + offsetX1.Value.ToString();
        }
        private void OffsetY1_ValueChanged(object sender, EventArgs e)
        {
            CameraManager.OverlaySettings.SetValue("SETTINGS", "offsetY1", offsetY1.Value);
            CameraManager.OverlaySettings.Save();
            Overlay.Load();
            offsetY1.Description = "Value: " + offsetY1.Value.ToString();
        }
        private void TextSize_ValueChanged(object sender, EventArgs e)
        {
            CameraManager.OverlaySettings.SetValue("SETTINGS", "textSize", textSize.Value);
            CameraManager.OverlaySettings.Save();
            Overlay.Load();
            // The raw slider value is shown here, not the divided scale that Overlay.Load computes
            // (for example 5 rather than 0.125).
            textSize.Description = "Value: " + textSize.Value.ToString();
        }
        private void OffsetY2_ValueChanged(object sender, EventArgs e)
        {
            CameraManager.OverlaySettings.SetValue("SETTINGS", "offsetY2", offsetY2.Value);
            CameraManager.OverlaySettings.Save();
            Overlay.Load();
            offsetY2.Description = "Value: " + offsetY2.Value.ToString();
        }
        private void OffsetX2_ValueChanged(object sender, EventArgs e)
        {
            CameraManager.OverlaySettings.SetValue("SETTINGS", "offsetX2", offsetX2.Value);
            CameraManager.OverlaySettings.Save();
            Overlay.Load();
            offsetX2.Description = "Value: " + offsetX2.Value.ToString();
        }
        private void LogoSize_ValueChanged(object sender, EventArgs e)
        {
            CameraManager.OverlaySettings.SetValue("SETTINGS", "logoSize", logoSize.Value);
            CameraManager.OverlaySettings.Save();
            Overlay.Load();
            logoSize.Description = "Value: " + logoSize.Value.ToString();
        }
        private void Logo_ItemChanged(object sender, ItemChangedEventArgs<string> e)
        {
            // The selected string itself is stored. Unlike the sliders, this item's description is
            // not updated.
            CameraManager.OverlaySettings.SetValue("SETTINGS", "logo", logo.SelectedItem);
            CameraManager.OverlaySettings.Save();
            Overlay.Load();
        }
        /// <summary>
        /// Copies the saved values back into the items so the menu matches the settings file each
        /// time it is opened.
        /// </summary>
        static void Reload()
        {
            logo.SelectedItem = CameraManager.OverlaySettings.GetValue<string>("SETTINGS", "logo", "Axon");
            logoSize.Value = CameraManager.OverlaySettings.GetValue<int>("SETTINGS", "logoSize", 24);
            offsetX2.Value = CameraManager.OverlaySettings.GetValue<int>("SETTINGS", "offsetX2", 0);
            offsetY2.Value = CameraManager.OverlaySettings.GetValue<int>("SETTINGS", "offsetY2", 0);
            textSize.Value = CameraManager.OverlaySettings.GetValue<int>("SETTINGS", "textSize", 5);
            offsetX1.Value = CameraManager.OverlaySettings.GetValue<int>("SETTINGS", "offsetX1", 0);
            offsetY1.Value = CameraManager.OverlaySettings.GetValue<int>("SETTINGS", "offsetY1", 0);
        }

        /// <summary>
        /// Styles the menu, adds the items in the order they are listed, and registers the menu in
        /// the pool so pool.Process can draw it.
        /// </summary>
        private void Load()
        {
            MainOverlayMenu.Width = 520;
            MainOverlayMenu.Banner.Color = Color.Empty;
            MainOverlayMenu.BannerText.Shadow = true;
            MainOverlayMenu.BannerText.Font = GTA.UI.Font.Monospace;
            MainOverlayMenu.RotateCamera = true;
            MainOverlayMenu.UseMouse = false;
            // Controls start enabled; Toggle switches DisableControls on when the menu opens.
            MainOverlayMenu.DisableControls = false;

            //Menu Items
            MainOverlayMenu.Add(logo);
            MainOverlayMenu.Add(logoSize);
            MainOverlayMenu.Add(offsetX2);
            MainOverlayMenu.Add(offsetY2);
            MainOverlayMenu.Add(textSize);
            MainOverlayMenu.Add(offsetX1);
            MainOverlayMenu.Add(offsetY1);

            pool.Add(MainOverlayMenu);
            loaded = true;
        }

        /// <summary>
        /// Flips visibility. On opening, the items are refreshed from the settings and game
        /// controls are blocked while the menu is in use.
        /// </summary>
        public static void Toggle()
        {
            MainOverlayMenu.Visible = !MainOverlayMenu.Visible;
            if (MainOverlayMenu.Visible)
            {
                Reload();
                MainOverlayMenu.DisableControls = true;
            }
        }
        /// <summary>
        /// Processing the pool draws whichever of its menus is visible and routes input to it.
        /// </summary>
        private void onTick(object sender, EventArgs e)
        {
            pool.Process();
        }
    }
}
