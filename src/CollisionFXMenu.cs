using System;
using System.Drawing;
using GTA;
using LemonUI;
using LemonUI.Menus;

namespace ViewPointV
{
    /// <summary>
    /// Menu for the CollisionFX settings, opened from the main menu. No code reads a CollisionFX
    /// setting yet, so it holds no items.
    /// </summary>
    class CollisionFXMenu : Script
    {
        public static NativeMenu MainCollisionFXMenu = new NativeMenu("~q~View~f~Point~w~V", "CollisionFX Settings");
        public static ObjectPool pool = new ObjectPool();

        public CollisionFXMenu()
        {
            Load();
            Tick += onTick;
        }

        private void Load()
        {
            MainCollisionFXMenu.Width = 520;
            MainCollisionFXMenu.Banner.Color = Color.Empty;
            MainCollisionFXMenu.BannerText.Shadow = true;
            MainCollisionFXMenu.BannerText.Font = GTA.UI.Font.Monospace;
            MainCollisionFXMenu.RotateCamera = true;
            MainCollisionFXMenu.UseMouse = false;
            MainCollisionFXMenu.DisableControls = false;
            pool.Add(MainCollisionFXMenu);
        }

        public static void Toggle()
        {
            // Game controls are blocked only while the menu is open.
            MainCollisionFXMenu.Visible = !MainCollisionFXMenu.Visible;
            MainCollisionFXMenu.DisableControls = MainCollisionFXMenu.Visible;
        }

        private void onTick(object sender, EventArgs e)
        {
            pool.Process();
        }
    }
}
