/*
 * Builds the mod's main menu with LemonUI and keeps it in step with the camera settings kept by
 * CameraManager. At start-up the checkboxes take their state from the settings store, Load
 * assembles three menus into one pool, and the constructor wires every item to a handler. Each
 * handler writes one setting, saves it and calls CameraManager.LoadMainSettings so the change
 * takes effect at once. Every tick, onTick watches CameraManager's current on-foot and in-vehicle
 * camera indices, calls Reload when either changes, and drives the menu pool. Toggle and
 * EditThisCameraItem switch between this menu and each camera's editor menu.
 */
using System;
using System.Drawing;
using GTA;
using LemonUI;
using LemonUI.Menus;
using GTA.UI;

namespace ViewPointV
{
    /// <summary>
    /// As a Script, an instance is created by the script host, and its constructor both builds the
    /// menus and subscribes onTick. All menu objects are static, so the other menu classes can
    /// reach them as MainMenu.Main and MainMenu.Toggle.
    /// </summary>
    internal class MainMenu : Script
    {
        /// <summary>
        /// Set true at the end of Load, once every item is added and the pool holds all three
        /// menus.
        /// </summary>
        public static bool loaded = false;
        /// <summary>
        /// Nothing in this class reads or writes this flag; visibility is taken from Main.Visible.
        /// </summary>
        public static bool isOpen = false;

        /// <summary>
        /// The three menus share one banner title and differ only in their subtitle; the tilde
        /// codes colour parts of the banner text.
        /// </summary>
        public static NativeMenu Main = new NativeMenu("~q~View~f~Point~w~V", "Main Menu");
        public static NativeMenu ToggleCameras = new NativeMenu("~q~View~f~Point~w~V", "Toggle Cameras");
        /// <summary>
        /// Like the other checkboxes below, it reads its starting state from the settings store
        /// during static initialisation, so CameraManager.ViewPointSettings must exist before
        /// MainMenu is first touched.
        /// </summary>
        public static NativeCheckboxItem AimCameraLink = new NativeCheckboxItem("Link Regular & Aim Cameras", CameraManager.ViewPointSettings.GetValue("MAIN", "link", false));
        public static NativeMenu AimCameraSelect = new NativeMenu("~q~View~f~Point~w~V", "Select Aim Camera");

        /// <summary>
        /// Holds Main, ToggleCameras and AimCameraSelect; pool.Process in onTick draws them and
        /// handles their input.
        /// </summary>
        public static ObjectPool pool = new ObjectPool();

        public static NativeItem EditThisCameraItem = new NativeItem("Edit this camera");
        /// <summary>
        /// Static fields start up in the order written, so ToggleCameras and Main already exist
        /// when these submenu links are built.
        /// </summary>
        public static NativeSubmenuItem EditListMenuButton = new NativeSubmenuItem(ToggleCameras, Main);
        public static NativeSubmenuItem EditAimCameraButton = new NativeSubmenuItem(AimCameraSelect, Main);

        /// <summary>
        /// The settings key given to each checkbox here is also the key its handler writes back and
        /// Reload reads.
        /// </summary>
        public static NativeCheckboxItem switchNotify_CheckBox = new NativeCheckboxItem("Camera Switch Notifications", CameraManager.ViewPointSettings.GetValue<bool>("MAIN", "switchNotify", false));

        /// <summary>
        /// Entries for the camera on/off list in ToggleCameras; a checked box marks that camera as
        /// active in the ACTIVECAMLIST section.
        /// </summary>
        public static NativeCheckboxItem defaultOnFoot0_CheckBox = new NativeCheckboxItem("~c~Default Game Camera: ~y~On Foot ~s~Close", CameraManager.ViewPointSettings.GetValue<bool>("ACTIVECAMLIST", "DEFAULTONFOOTCLOSE", false));
        public static NativeCheckboxItem defaultOnFoot1_CheckBox = new NativeCheckboxItem("~c~Default Game Camera: ~y~On Foot ~s~Medium", CameraManager.ViewPointSettings.GetValue<bool>("ACTIVECAMLIST", "DEFAULTONFOOTMID", false));
        public static NativeCheckboxItem defaultOnFoot2_CheckBox = new NativeCheckboxItem("~c~Default Game Camera: ~y~On Foot ~s~Far", CameraManager.ViewPointSettings.GetValue<bool>("ACTIVECAMLIST", "DEFAULTONFOOTFAR", false));
        public static NativeCheckboxItem drone_CheckBox = new NativeCheckboxItem("~q~View~f~Point~w~V: ~y~On Foot ~s~Third Person Camera", CameraManager.ViewPointSettings.GetValue<bool>("ACTIVECAMLIST", "ONFOOTDRONE", false));
        public static NativeCheckboxItem defaultOnFoot4_CheckBox = new NativeCheckboxItem("~c~Default Game Camera: ~y~On Foot~s~ First Person Camera", CameraManager.ViewPointSettings.GetValue<bool>("ACTIVECAMLIST", "DEFAULTONFOOTFP", false));
        public static NativeCheckboxItem fp_CheckBox = new NativeCheckboxItem("~q~View~f~Point~w~V: ~y~On Foot ~s~First Person", CameraManager.ViewPointSettings.GetValue<bool>("ACTIVECAMLIST", "ONFOOTFP", false));
        public static NativeCheckboxItem head_CheckBox = new NativeCheckboxItem("~q~View~f~Point~w~V: ~y~On Foot ~s~Head Camera", CameraManager.ViewPointSettings.GetValue<bool>("ACTIVECAMLIST", "ONFOOTHEADGOPRO", false));
        public static NativeCheckboxItem shoulder_CheckBox = new NativeCheckboxItem("~q~View~f~Point~w~V: ~y~On Foot ~s~Shoulder Camera", CameraManager.ViewPointSettings.GetValue<bool>("ACTIVECAMLIST", "ONFOOTSHOULDERGOPRO", false));
        public static NativeCheckboxItem chestCamera_CheckBox = new NativeCheckboxItem("~q~View~f~Point~w~V: ~y~On Foot ~s~Chest Camera", CameraManager.ViewPointSettings.GetValue<bool>("ACTIVECAMLIST", "onFootChestCamera", false));

        /// <summary>
        /// Plain items for AimCameraSelect; activating one picks the on-foot aim camera rather than
        /// toggling it. Their titles are rewritten by ReloadAimCamListTitles to show the [CURRENT]
        /// marker.
        /// </summary>
        public static NativeItem _defaultOnFoot0 = new NativeItem("~c~Default Game Camera: ~y~On Foot ~s~Close");
        public static NativeItem _defaultOnFoot1 = new NativeItem("~c~Default Game Camera: ~y~On Foot ~s~Medium");
        public static NativeItem _defaultOnFoot2 = new NativeItem("~c~Default Game Camera: ~y~On Foot ~s~Far");
        public static NativeItem _drone = new NativeItem("~q~View~f~PointV: ~y~On Foot ~s~Third Person Camera");
        public static NativeItem _defaultOnFoot4 = new NativeItem("~c~Default Game Camera: ~y~On Foot~s~ First Person Camera");
        public static NativeItem _fp = new NativeItem("~q~View~f~Point~w~V: ~y~On Foot ~s~First Person Camera");
        public static NativeItem _head = new NativeItem("~q~View~f~Point~w~V: ~y~On Foot ~s~Head Camera");
        public static NativeItem _shoulder = new NativeItem("~q~View~f~Point~w~V: ~y~On Foot ~s~Shoulder Camera");
        public static NativeItem _chest = new NativeItem("~q~View~f~Point~w~V: ~y~On Foot ~s~Chest Camera");
        /// <summary>
        /// In-vehicle entries of the same on/off list, added after the on-foot ones in Load.
        /// </summary>
        public static NativeCheckboxItem defaultVeh0_CheckBox = new NativeCheckboxItem("~c~Default Game Camera: ~p~Vehicle ~s~Close", CameraManager.ViewPointSettings.GetValue<bool>("ACTIVECAMLIST", "INVEHICLEDEFAULTCLOSE", false));
        public static NativeCheckboxItem defaultVeh1_CheckBox = new NativeCheckboxItem("~c~Default Game Camera: ~p~Vehicle ~s~Medium", CameraManager.ViewPointSettings.GetValue<bool>("ACTIVECAMLIST", "INVEHICLEDEFAULTMID", false));
        public static NativeCheckboxItem defaultVeh2_CheckBox = new NativeCheckboxItem("~c~Default Game Camera: ~p~Vehicle ~s~Far", CameraManager.ViewPointSettings.GetValue<bool>("ACTIVECAMLIST", "INVEHICLEDEFAULTFAR", false));
        public static NativeCheckboxItem defaultVeh4_CheckBox = new NativeCheckboxItem("~c~Default Game Camera: ~p~Vehicle ~s~First Person Camera", CameraManager.ViewPointSettings.GetValue<bool>("ACTIVECAMLIST", "INVEHICLEDEFAULTFP", false));
        public static NativeCheckboxItem vehFP_CheckBox = new NativeCheckboxItem("~q~View~f~Point~w~V: ~p~Vehicle ~s~First Person Camera", CameraManager.ViewPointSettings.GetValue<bool>("ACTIVECAMLIST", "INVEHICLEFP", false));
        public static NativeCheckboxItem racing_CheckBox = new NativeCheckboxItem("~q~View~f~Point~w~V: ~p~Vehicle ~s~Chase Camera", CameraManager.ViewPointSettings.GetValue<bool>("ACTIVECAMLIST", "INVEHICLERACINGCAM", false));
        public static NativeCheckboxItem cinematicChase_Checkbox = new NativeCheckboxItem("~q~View~f~Point~w~V: ~p~Vehicle ~s~Cinematic Chase Camera", CameraManager.ViewPointSettings.GetValue<bool>("ACTIVECAMLIST", "INVEHICLECINEMATICCHASECAM", false));
        public static NativeCheckboxItem dashCam_CheckBox = new NativeCheckboxItem("~q~View~f~Point~w~V: ~p~Vehicle ~s~DashCam", CameraManager.ViewPointSettings.GetValue<bool>("ACTIVECAMLIST", "INVEHICLEDASHCAM", false));

        /// <summary>
        /// These two stay null until Load assigns them from Main.AddSubMenu.
        /// </summary>
        public static NativeSubmenuItem OverlayButton;
        public static NativeSubmenuItem CollisionFXButton;

        /// <summary>
        /// The steps run in a set order: Load has to come first, because it assigns OverlayButton
        /// and CollisionFXButton, and subscribing to them before that would throw on a null
        /// reference.
        /// </summary>
        public MainMenu()
        {
            Load();
            // Subscribed after Load so that the first tick compares against the indices Load just
            // stored.
            Tick += onTick;

            EditThisCameraItem.Activated += EditThisCameraItem_Activated;
            AimCameraLink.CheckboxChanged += AimCameraLink_CheckboxChanged;
            switchNotify_CheckBox.CheckboxChanged += SwitchNotify_CheckBoxChanged;
            // Submenu items added through AddSubMenu also get an Activated handler, which toggles
            // the matching menu class.
            CollisionFXButton.Activated += CollisionFXButton_Activated;
            OverlayButton.Activated += OverlayButton_Activated;

            // onFoot defaults
            defaultOnFoot0_CheckBox.CheckboxChanged += DefaultOnFoot0_CheckboxChanged;
            defaultOnFoot1_CheckBox.CheckboxChanged += DefaultOnFoot1_CheckboxChanged;
            defaultOnFoot2_CheckBox.CheckboxChanged += DefaultOnFoot2_CheckboxChanged;
            drone_CheckBox.CheckboxChanged += Drone_CheckboxChanged;
            defaultOnFoot4_CheckBox.CheckboxChanged += DefaultOnFoot4_CheckboxChanged;
            fp_CheckBox.CheckboxChanged += Fp_CheckboxChanged;
            head_CheckBox.CheckboxChanged += Head_CheckboxChanged;
            shoulder_CheckBox.CheckboxChanged += Shoulder_CheckboxChanged;
            chestCamera_CheckBox.CheckboxChanged += ChestCamera_CheckBox_CheckboxChanged;

            // inVehicle
            defaultVeh0_CheckBox.CheckboxChanged += DefaultVeh0_CheckboxChanged;
            defaultVeh1_CheckBox.CheckboxChanged += DefaultVeh1_CheckboxChanged;
            defaultVeh2_CheckBox.CheckboxChanged += DefaultVeh2_CheckboxChanged;
            defaultVeh4_CheckBox.CheckboxChanged += DefaultVeh4_CheckboxChanged;
            vehFP_CheckBox.CheckboxChanged += VehFP_CheckboxChanged;
            racing_CheckBox.CheckboxChanged += Racing_CheckboxChanged;
            cinematicChase_Checkbox.CheckboxChanged += CinematicChase_Checkbox_CheckboxChanged;
            dashCam_CheckBox.CheckboxChanged += DashCam_CheckBox_CheckboxChanged;

            // aim camera
            _defaultOnFoot0.Activated += _defaultOnFoot0_Activated;
            _defaultOnFoot1.Activated += _defaultOnFoot1_Activated;
            _defaultOnFoot2.Activated += _defaultOnFoot2_Activated;
            _defaultOnFoot4.Activated += _defaultOnFoot4_Activated;
            _drone.Activated += _drone_Activated;
            _fp.Activated += _fp_Activated;
            _shoulder.Activated += _shoulder_Activated;
            _head.Activated += _head_Activated;
            _chest.Activated += _chest_Activated;
        }

        /// <summary>
        /// Opens or closes the overlay menu through its own Toggle.
        /// </summary>
        void OverlayButton_Activated(object sender, EventArgs e) { OverlayMenu.Toggle(); }

        /// <summary>
        /// Same pattern as every camera checkbox: store the new state, save to disk, then have
        /// CameraManager re-read its settings so the change takes effect at once.
        /// </summary>
        void CinematicChase_Checkbox_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.ViewPointSettings.SetValue("ACTIVECAMLIST", "INVEHICLECINEMATICCHASECAM", cinematicChase_Checkbox.Checked);
            CameraManager.ViewPointSettings.Save();
            CameraManager.LoadMainSettings();
        }

        /// <summary>
        /// The key is written in mixed case here, while the field initialiser and Reload read it
        /// under other spellings of the same name.
        /// </summary>
        void ChestCamera_CheckBox_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.ViewPointSettings.SetValue("ACTIVECAMLIST", "onfootChestCamera", chestCamera_CheckBox.Checked);
            CameraManager.ViewPointSettings.Save();
            CameraManager.LoadMainSettings();
        }

        /// <summary>
        /// Unlike the field initialiser and Reload, this handler writes the key in mixed case.
        /// </summary>
        void DashCam_CheckBox_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.ViewPointSettings.SetValue("ACTIVECAMLIST", "inVehicleDashCam", dashCam_CheckBox.Checked);
            CameraManager.ViewPointSettings.Save();
            CameraManager.LoadMainSettings();
        }

        /// <summary>
        /// After saving, Reload runs as well, so EditAimCameraButton becomes disabled while the
        /// link is on and enabled while it is off.
        /// </summary>
        void AimCameraLink_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.ViewPointSettings.SetValue("MAIN", "link", AimCameraLink.Checked);
            CameraManager.ViewPointSettings.Save();
            CameraManager.LoadMainSettings();
            Reload();
        }

        /// <summary>
        /// Aim camera choice: the camera's name string, not a flag, is stored under
        /// CURRENT/savedOnFootAimCamera.
        /// </summary>
        void _head_Activated(object sender, EventArgs e)
        {
            // The stored string is the same name IsEditableCameraActive and
            // EditThisCameraItem_Activated compare against.
            CameraManager.ViewPointSettings.SetValue("CURRENT", "savedOnFootAimCamera", "onFootHeadGoPro");
            CameraManager.ViewPointSettings.Save();
            CameraManager.LoadMainSettings();
            // Runs after LoadMainSettings, so the [CURRENT] marker follows
            // CameraManager.savedOnFootAimCamera as re-read from the settings.
            ReloadAimCamListTitles();
        }

        /// <summary>
        /// Same pattern as _head_Activated, with the shoulder camera's name.
        /// </summary>
        void _shoulder_Activated(object sender, EventArgs e)
        {
            CameraManager.ViewPointSettings.SetValue("CURRENT", "savedOnFootAimCamera", "onFootShoulderGoPro");
            CameraManager.ViewPointSettings.Save();
            CameraManager.LoadMainSettings();
            ReloadAimCamListTitles();
        }

        /// <summary>
        /// Same pattern, storing the name of the mod's own first-person camera.
        /// </summary>
        void _fp_Activated(object sender, EventArgs e)
        {
            CameraManager.ViewPointSettings.SetValue("CURRENT", "savedOnFootAimCamera", "onFootFP");
            CameraManager.ViewPointSettings.Save();
            CameraManager.LoadMainSettings();
            ReloadAimCamListTitles();
        }

        /// <summary>
        /// Same pattern, storing the name of the third-person camera.
        /// </summary>
        void _drone_Activated(object sender, EventArgs e)
        {
            CameraManager.ViewPointSettings.SetValue("CURRENT", "savedOnFootAimCamera", "onFootDrone");
            CameraManager.ViewPointSettings.Save();
            CameraManager.LoadMainSettings();
            ReloadAimCamListTitles();
        }

        /// <summary>
        /// Same pattern, storing the name of the chest camera.
        /// </summary>
        void _chest_Activated(object sender, EventArgs e)
        {
            CameraManager.ViewPointSettings.SetValue("CURRENT", "savedOnFootAimCamera", "onFootChestCamera");
            CameraManager.ViewPointSettings.Save();
            CameraManager.LoadMainSettings();
            ReloadAimCamListTitles();
        }

        /// <summary>
        /// Same pattern for the game's own first-person view.
        /// </summary>
        void _defaultOnFoot4_Activated(object sender, EventArgs e)
        {
            CameraManager.ViewPointSettings.SetValue("CURRENT", "savedOnFootAimCamera", "defaultOnFootFP");
            CameraManager.ViewPointSettings.Save();
            CameraManager.LoadMainSettings();
            ReloadAimCamListTitles();
        }

        /// <summary>
        /// Same pattern for the game's far on-foot view.
        /// </summary>
        void _defaultOnFoot2_Activated(object sender, EventArgs e)
        {
            CameraManager.ViewPointSettings.SetValue("CURRENT", "savedOnFootAimCamera", "defaultOnFootFar");
            CameraManager.ViewPointSettings.Save();
            CameraManager.LoadMainSettings();
            ReloadAimCamListTitles();
        }

        /// <summary>
        /// Same pattern for the game's medium on-foot view.
        /// </summary>
        void _defaultOnFoot1_Activated(object sender, EventArgs e)
        {
            CameraManager.ViewPointSettings.SetValue("CURRENT", "savedOnFootAimCamera", "defaultOnFootMid");
            CameraManager.ViewPointSettings.Save();
            CameraManager.LoadMainSettings();
            ReloadAimCamListTitles();
        }

        /// <summary>
        /// Same pattern for the game's close on-foot view.
        /// </summary>
        void _defaultOnFoot0_Activated(object sender, EventArgs e)
        {
            CameraManager.ViewPointSettings.SetValue("CURRENT", "savedOnFootAimCamera", "defaultOnFootClose");
            CameraManager.ViewPointSettings.Save();
            CameraManager.LoadMainSettings();
            ReloadAimCamListTitles();
        }

        /// <summary>
        /// Opens the editor for whichever camera is live. MainMenu.Toggle runs first and hides
        /// Main, because the item is activated from the open Main, and when CameraManager.doneLoad
        /// is set it also turns DisableControls back off. The editor's own Toggle then shows it.
        /// Cameras without an editor, such as the game's default views, match no branch, so nothing
        /// changes.
        /// </summary>
        void EditThisCameraItem_Activated(object sender, EventArgs e)
        {
            // Being on foot is checked before being in a vehicle, and a player in neither state
            // gets no action.
            if (Game.Player.Character.IsOnFoot)
            {
                // The current index points into the list of active cameras, not into a fixed list
                // of all cameras, so the same index can name different cameras after the active
                // list changes.
                string s = CameraManager.activeOnFootCameras[CameraManager.currentOnFootCamera];

                // Five on-foot names have an editor; they are the same five IsEditableCameraActive
                // accepts, which keeps this item enabled only when one of these branches will run.
                if (s == "onFootHeadGoPro")
                {
                    ViewPointV.MainMenu.Toggle();
                    ViewPointV.HeadCamMenu.Toggle();
                }
                else if (s == "onFootShoulderGoPro")
                {
                    ViewPointV.MainMenu.Toggle();
                    ViewPointV.ShoulderCameraMenu.Toggle();
                }
                else if (s == "onFootFP")
                {
                    ViewPointV.MainMenu.Toggle();
                    ViewPointV.FPMenu.Toggle();
                }
                else if (s == "onFootChestCamera")
                {
                    ViewPointV.MainMenu.Toggle();
                    ViewPointV.ChestCamMenu.Toggle();
                }
                else if (s == "onFootDrone")
                {
                    ViewPointV.MainMenu.Toggle();
                    ViewPointV.ThirdPersonCameraMenu.Toggle();
                }
            }
            else if (Game.Player.Character.IsInVehicle())
            {
                // Only four in-vehicle views open an editor. Any other name leaves both menus as
                // they are.
                string s = CameraManager.activeInVehicleCameras[CameraManager.currentInVehicleCamera];

                if (s == "inVehicleFP")
                {
                    ViewPointV.MainMenu.Toggle();
                    ViewPointV.VehicleFirstPersonMenu.Toggle();
                }
                else if(s == "inVehicleRacingCam")
                {
                    ViewPointV.MainMenu.Toggle();
                    ViewPointV.VehicleChaseMenu.Toggle();
                }
                else if (s == "inVehicleDashCam")
                {
                    ViewPointV.MainMenu.Toggle();
                    ViewPointV.DashCamMenu.Toggle();
                }
                else if (s == "INVEHICLECINEMATICCHASECAM")
                {
                    ViewPointV.MainMenu.Toggle();
                    ViewPointV.VehicleChase2Menu.Toggle();
                }
            }
        }

        /// <summary>
        /// Same store, save and reload pattern as the other checkbox handlers, for the chase
        /// camera.
        /// </summary>
        void Racing_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.ViewPointSettings.SetValue("ACTIVECAMLIST", "INVEHICLERACINGCAM", racing_CheckBox.Checked);
            CameraManager.ViewPointSettings.Save();
            CameraManager.LoadMainSettings();
        }

        /// <summary>
        /// Stores the in-vehicle first-person flag.
        /// </summary>
        void VehFP_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.ViewPointSettings.SetValue("ACTIVECAMLIST", "INVEHICLEFP", vehFP_CheckBox.Checked);
            CameraManager.ViewPointSettings.Save();
            CameraManager.LoadMainSettings();
        }

        /// <summary>
        /// Stores the flag for the game's own in-vehicle first-person view.
        /// </summary>
        void DefaultVeh4_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.ViewPointSettings.SetValue("ACTIVECAMLIST", "INVEHICLEDEFAULTFP", defaultVeh4_CheckBox.Checked);
            CameraManager.ViewPointSettings.Save();
            CameraManager.LoadMainSettings();
        }

        /// <summary>
        /// The game's far vehicle view.
        /// </summary>
        void DefaultVeh2_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.ViewPointSettings.SetValue("ACTIVECAMLIST", "INVEHICLEDEFAULTFAR", defaultVeh2_CheckBox.Checked);
            CameraManager.ViewPointSettings.Save();
            CameraManager.LoadMainSettings();
        }

        /// <summary>
        /// The game's medium vehicle view.
        /// </summary>
        void DefaultVeh1_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.ViewPointSettings.SetValue("ACTIVECAMLIST", "INVEHICLEDEFAULTMID", defaultVeh1_CheckBox.Checked);
            CameraManager.ViewPointSettings.Save();
            CameraManager.LoadMainSettings();
        }

        /// <summary>
        /// The game's close vehicle view.
        /// </summary>
        void DefaultVeh0_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.ViewPointSettings.SetValue("ACTIVECAMLIST", "INVEHICLEDEFAULTCLOSE", defaultVeh0_CheckBox.Checked);
            CameraManager.ViewPointSettings.Save();
            CameraManager.LoadMainSettings();
        }

        /// <summary>
        /// On-foot shoulder camera flag.
        /// </summary>
        void Shoulder_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.ViewPointSettings.SetValue("ACTIVECAMLIST", "ONFOOTSHOULDERGOPRO", shoulder_CheckBox.Checked);
            CameraManager.ViewPointSettings.Save();
            CameraManager.LoadMainSettings();
        }

        /// <summary>
        /// On-foot head camera flag.
        /// </summary>
        void Head_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.ViewPointSettings.SetValue("ACTIVECAMLIST", "ONFOOTHEADGOPRO", head_CheckBox.Checked);
            CameraManager.ViewPointSettings.Save();
            CameraManager.LoadMainSettings();
        }

        /// <summary>
        /// On-foot first-person flag for the mod's own camera.
        /// </summary>
        void Fp_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.ViewPointSettings.SetValue("ACTIVECAMLIST", "ONFOOTFP", fp_CheckBox.Checked);
            CameraManager.ViewPointSettings.Save();
            CameraManager.LoadMainSettings();
        }

        /// <summary>
        /// Flag for the game's own on-foot first-person view.
        /// </summary>
        void DefaultOnFoot4_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.ViewPointSettings.SetValue("ACTIVECAMLIST", "DEFAULTONFOOTFP", defaultOnFoot4_CheckBox.Checked);
            CameraManager.ViewPointSettings.Save();
            CameraManager.LoadMainSettings();
        }

        /// <summary>
        /// On-foot third-person camera flag.
        /// </summary>
        void Drone_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.ViewPointSettings.SetValue("ACTIVECAMLIST", "ONFOOTDRONE", drone_CheckBox.Checked);
            CameraManager.ViewPointSettings.Save();
            CameraManager.LoadMainSettings();
        }

        /// <summary>
        /// The game's far on-foot view.
        /// </summary>
        void DefaultOnFoot2_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.ViewPointSettings.SetValue("ACTIVECAMLIST", "DEFAULTONFOOTFAR", defaultOnFoot2_CheckBox.Checked);
            CameraManager.ViewPointSettings.Save();
            CameraManager.LoadMainSettings();
        }

        /// <summary>
        /// The game's medium on-foot view.
        /// </summary>
        void DefaultOnFoot1_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.ViewPointSettings.SetValue("ACTIVECAMLIST", "DEFAULTONFOOTMID", defaultOnFoot1_CheckBox.Checked);
            CameraManager.ViewPointSettings.Save();
            CameraManager.LoadMainSettings();
        }

        /// <summary>
        /// The game's close on-foot view.
        /// </summary>
        void DefaultOnFoot0_CheckboxChanged(object sender, EventArgs e)
        {
            CameraManager.ViewPointSettings.SetValue("ACTIVECAMLIST", "DEFAULTONFOOTCLOSE", defaultOnFoot0_CheckBox.Checked);
            CameraManager.ViewPointSettings.Save();
            CameraManager.LoadMainSettings();
        }

        /// <summary>
        /// Stores the notification option in the MAIN section and reloads, so CameraManager picks
        /// it up.
        /// </summary>
        private void SwitchNotify_CheckBoxChanged(object sender, EventArgs e)
        {
            CameraManager.ViewPointSettings.SetValue("MAIN", "switchNotify", switchNotify_CheckBox.Checked);
            CameraManager.ViewPointSettings.Save();
            CameraManager.LoadMainSettings();
        }

        #region Load
        /// <summary>
        /// One-time setup called from the constructor: styles the menus, adds every item, links the
        /// submenus and registers the menus in the pool. A second call would add the items to the
        /// menus again.
        /// </summary>
        void Load()
        {
            // A clear banner leaves only the shadowed monospace title text on screen.
            Main.Banner.Color = Color.Transparent;
            Main.BannerText.Shadow = true;
            Main.BannerText.Font = GTA.UI.Font.Monospace;
            Main.RotateCamera = true;

            // The wider menus leave room for the long colour-coded camera names.
            ToggleCameras.Width = 600;
            ToggleCameras.Banner.Color = Color.Empty;
            ToggleCameras.BannerText.Shadow = true;
            ToggleCameras.BannerText.Font = GTA.UI.Font.Monospace;
            ToggleCameras.RotateCamera = true;

            AimCameraSelect.Width = 600;
            AimCameraSelect.Banner.Color = Color.Empty;
            AimCameraSelect.BannerText.Shadow = true;
            AimCameraSelect.BannerText.Font = GTA.UI.Font.Monospace;
            AimCameraSelect.RotateCamera = true;

            // Sets the starting state of the edit item from the camera in use at load time; Reload
            // refreshes it later.
            if (IsEditableCameraActive()) { EditThisCameraItem.Enabled = true; }
            else { EditThisCameraItem.Enabled = false; }

            // While regular and aim cameras are linked, a separate aim camera cannot be chosen, so
            // its submenu link is disabled.
            if (AimCameraLink.Checked) { EditAimCameraButton.Enabled = false; }
            else { EditAimCameraButton.Enabled = true; }

            // The order of Add calls is the order the items appear in the menu.
            Main.Add(EditThisCameraItem);
            Main.Add(EditListMenuButton);
            Main.Add(AimCameraLink);
            Main.Add(EditAimCameraButton);
            Main.Add(switchNotify_CheckBox);

            // On-foot entries are added before the in-vehicle ones, so the list is grouped by
            // mode.
            ToggleCameras.Add(defaultOnFoot0_CheckBox);
            ToggleCameras.Add(defaultOnFoot1_CheckBox);
            ToggleCameras.Add(defaultOnFoot2_CheckBox);
            ToggleCameras.Add(defaultOnFoot4_CheckBox);
            ToggleCameras.Add(drone_CheckBox);
            ToggleCameras.Add(fp_CheckBox);
            ToggleCameras.Add(head_CheckBox);
            ToggleCameras.Add(shoulder_CheckBox);
            ToggleCameras.Add(chestCamera_CheckBox);
            ToggleCameras.Add(defaultVeh0_CheckBox);
            ToggleCameras.Add(defaultVeh1_CheckBox);
            ToggleCameras.Add(defaultVeh2_CheckBox);
            ToggleCameras.Add(defaultVeh4_CheckBox);
            ToggleCameras.Add(vehFP_CheckBox);
            ToggleCameras.Add(racing_CheckBox);
            ToggleCameras.Add(cinematicChase_Checkbox);
            ToggleCameras.Add(dashCam_CheckBox);

            // Same order as the on-foot part of ToggleCameras, except that the fourth default view
            // comes before the third-person camera here as well.
            AimCameraSelect.Add(_defaultOnFoot0);
            AimCameraSelect.Add(_defaultOnFoot1);
            AimCameraSelect.Add(_defaultOnFoot2);
            AimCameraSelect.Add(_defaultOnFoot4);
            AimCameraSelect.Add(_drone);
            AimCameraSelect.Add(_fp);
            AimCameraSelect.Add(_head);
            AimCameraSelect.Add(_shoulder);
            AimCameraSelect.Add(_chest);

            // AddSubMenu creates and returns the link item; its title is then replaced with plain
            // text.
            OverlayButton = Main.AddSubMenu(OverlayMenu.MainOverlayMenu);
            OverlayButton.Title = "Configure Overlay";
            CollisionFXButton = Main.AddSubMenu(CollisionFXMenu.MainCollisionFXMenu);
            CollisionFXButton.Title = "Configure CollisionFX";

            // Only these three menus are registered here, so pool.Process in onTick draws and
            // handles only them.
            pool.Add(Main);
            pool.Add(ToggleCameras);
            pool.Add(AimCameraSelect);

            loaded = true;
            // Field initialisers run before the constructor body, so these values replace the -1
            // defaults. onTick then calls Reload only after a real change in camera.
            oldOnFootCameraView = CameraManager.currentOnFootCamera;
            oldInVehicleCameraView = CameraManager.currentInVehicleCamera;
        }
        #endregion

        #region Reload
        /// <summary>
        /// Brings every control back in line with the stored settings and the camera in use. It
        /// runs when Main opens, when the link option changes and when onTick sees the camera
        /// change.
        /// </summary>
        public static void Reload()
        {
            // Keeps the menu keyboard- and pad-driven each time it is refreshed.
            Main.UseMouse = false;

            // Runs on each refresh because the current camera may have changed since the menu was
            // built.
            if (IsEditableCameraActive()) { EditThisCameraItem.Enabled = true; }
            else { EditThisCameraItem.Enabled = false; }

            if (AimCameraLink.Checked) { EditAimCameraButton.Enabled = false; }
            else { EditAimCameraButton.Enabled = true; }

            // Note that the fallback values here are true, while the field initialisers fall back
            // to false; the fallback only matters when a key is missing from the store.
            switchNotify_CheckBox.Checked = CameraManager.ViewPointSettings.GetValue<bool>("MAIN", "switchNotify", true);

            // The enable check on EditAimCameraButton above uses the checkbox as it stands before
            // this line sets it from the store.
            AimCameraLink.Checked = CameraManager.ViewPointSettings.GetValue<bool>("MAIN", "link", false);

            // onFoot defaults
            defaultOnFoot0_CheckBox.Checked = CameraManager.ViewPointSettings.GetValue<bool>("ACTIVECAMLIST", "DEFAULTONFOOTCLOSE", true);
            // Each checkbox is set from the same section and key its handler writes.
            defaultOnFoot1_CheckBox.Checked = CameraManager.ViewPointSettings.GetValue<bool>("ACTIVECAMLIST", "DEFAULTONFOOTMID", true);
            defaultOnFoot2_CheckBox.Checked = CameraManager.ViewPointSettings.GetValue<bool>("ACTIVECAMLIST", "DEFAULTONFOOTFAR", true);

            drone_CheckBox.Checked = CameraManager.ViewPointSettings.GetValue<bool>("ACTIVECAMLIST", "ONFOOTDRONE", true);

            defaultOnFoot4_CheckBox.Checked = CameraManager.ViewPointSettings.GetValue<bool>("ACTIVECAMLIST", "DEFAULTONFOOTFP", true);
            fp_CheckBox.Checked = CameraManager.ViewPointSettings.GetValue<bool>("ACTIVECAMLIST", "ONFOOTFP", true);
            head_CheckBox.Checked = CameraManager.ViewPointSettings.GetValue<bool>("ACTIVECAMLIST", "ONFOOTHEADGOPRO", true);
            shoulder_CheckBox.Checked = CameraManager.ViewPointSettings.GetValue<bool>("ACTIVECAMLIST", "ONFOOTSHOULDERGOPRO", true);
            chestCamera_CheckBox.Checked = CameraManager.ViewPointSettings.GetValue<bool>("ACTIVECAMLIST", "ONFOOTCHESTCAMERA", true);

            // inVehicle
            defaultVeh0_CheckBox.Checked = CameraManager.ViewPointSettings.GetValue<bool>("ACTIVECAMLIST", "INVEHICLEDEFAULTCLOSE", true);
            defaultVeh1_CheckBox.Checked = CameraManager.ViewPointSettings.GetValue<bool>("ACTIVECAMLIST", "INVEHICLEDEFAULTMID", true);
            defaultVeh2_CheckBox.Checked = CameraManager.ViewPointSettings.GetValue<bool>("ACTIVECAMLIST", "INVEHICLEDEFAULTFAR", true);
            defaultVeh4_CheckBox.Checked = CameraManager.ViewPointSettings.GetValue<bool>("ACTIVECAMLIST", "INVEHICLEDEFAULTFP", true);
            vehFP_CheckBox.Checked = CameraManager.ViewPointSettings.GetValue<bool>("ACTIVECAMLIST", "INVEHICLEFP", true);
            racing_CheckBox.Checked = CameraManager.ViewPointSettings.GetValue<bool>("ACTIVECAMLIST", "INVEHICLERACINGCAM", true);

            cinematicChase_Checkbox.Checked = CameraManager.ViewPointSettings.GetValue<bool>("ACTIVECAMLIST", "INVEHICLECINEMATICCHASECAM", true);
            dashCam_CheckBox.Checked = CameraManager.ViewPointSettings.GetValue<bool>("ACTIVECAMLIST", "INVEHICLEDASHCAM", true);

            // The aim list titles are refreshed last, as the link option and camera lists do not
            // affect them.
            ReloadAimCamListTitles();

        }
        #endregion

        #region Reload camera list titles
        /// <summary>
        /// Marks the single aim camera whose name equals CameraManager.savedOnFootAimCamera with a
        /// green [CURRENT] tag and clears it from the rest. For example, if the saved name is
        /// "onFootFP", only _fp gets the tag. If the name matches none of the nine items, none
        /// shows it.
        /// </summary>
        public static void ReloadAimCamListTitles()
        {
            // Each pair sets both branches so that a tag left from an earlier choice is removed.
            if (CameraManager.savedOnFootAimCamera == "defaultOnFootClose") { _defaultOnFoot0.Title = "~c~Default Game Camera: ~y~On Foot ~s~Close ~g~[CURRENT]"; }
            else { _defaultOnFoot0.Title = "~c~Default Game Camera: ~y~On Foot ~s~Close"; }

            if (CameraManager.savedOnFootAimCamera == "defaultOnFootMid") { _defaultOnFoot1.Title = "~c~Default Game Camera: ~y~On Foot ~s~Medium ~g~[CURRENT]"; }
            else { _defaultOnFoot1.Title = "~c~Default Game Camera: ~y~On Foot ~s~Medium"; }

            if (CameraManager.savedOnFootAimCamera == "defaultOnFootFar") { _defaultOnFoot2.Title = "~c~Default Game Camera: ~y~On Foot ~s~Far ~g~[CURRENT]"; }
            else { _defaultOnFoot2.Title = "~c~Default Game Camera: ~y~On Foot ~s~Far"; }

            if (CameraManager.savedOnFootAimCamera == "onFootDrone") { _drone.Title = "~q~View~f~Point~w~V: ~y~On Foot ~s~Third Person Camera ~g~[CURRENT]"; }
            else { _drone.Title = "~q~View~f~Point~w~V: ~y~On Foot ~s~Third Person Camera"; }

            if (CameraManager.savedOnFootAimCamera == "defaultOnFootFP") { _defaultOnFoot4.Title = "~c~Default Game Camera: ~y~On Foot~s~ First Person Camera ~g~[CURRENT]"; }
            else { _defaultOnFoot4.Title = "~c~Default Game Camera: ~y~On Foot~s~ First Person Camera"; }

            if (CameraManager.savedOnFootAimCamera == "onFootFP") { _fp.Title = "~q~View~f~Point~w~V: ~y~On Foot ~s~First Person ~g~[CURRENT]"; }
            else { _fp.Title = "~q~View~f~Point~w~V: ~y~On Foot ~s~First Person"; }

            if (CameraManager.savedOnFootAimCamera == "onFootHeadGoPro") { _head.Title = "~q~View~f~Point~w~V: ~y~On Foot ~s~Head Camera ~g~[CURRENT]"; }
            else { _head.Title = "~q~View~f~Point~w~V: ~y~On Foot ~s~Head Camera"; }

            if (CameraManager.savedOnFootAimCamera == "onFootShoulderGoPro") { _shoulder.Title = "~q~View~f~Point~w~V: ~y~On Foot ~s~Shoulder Camera ~g~[CURRENT]"; }
            else { _shoulder.Title = "~q~View~f~Point~w~V: ~y~On Foot ~s~Shoulder Camera"; }

            if(CameraManager.savedOnFootAimCamera == "onFootChestCamera") { _chest.Title = "~q~View~f~Point~w~V: ~y~On Foot ~s~Chest Camera ~g~[CURRENT]"; }
            else { _chest.Title = "~q~View~f~Point~w~V: ~y~On Foot ~s~Chest Camera"; }
        }
        #endregion

        #region Toggle
        /// <summary>
        /// Flips Main's visibility. Refreshing or restoring controls happens only once
        /// CameraManager.doneLoad is set; before that the menu is shown or hidden with no other
        /// change.
        /// </summary>
        public static void Toggle()
        {
            // Only Main is flipped; its submenus open from within it.
            Main.Visible = !Main.Visible;

            if (CameraManager.doneLoad)
            {
                // Opening triggers a full Reload, so the checkboxes show the stored settings, not
                // stale states.
                if (Main.Visible)
                {
                    Reload();
                }
                else
                {
                    // On close, controls are given back to the game.
                    Main.DisableControls = false;
                }
            }
        }
        #endregion

        #region Is The Current Camera Editable
        /// <summary>
        /// Decides whether EditThisCameraItem should be enabled: true only when the current on-foot
        /// or in-vehicle camera is one that has an editor menu. Any other case, including being
        /// neither on foot nor in a vehicle, ends in false.
        /// </summary>
        static private bool IsEditableCameraActive()
        {
            // The mode is taken from the player's character, so the same indices give different
            // answers on foot and in a vehicle.
            if (Game.Player.Character.IsOnFoot)
            {
                // Bounds check before indexing. For example, with three active cameras the limit
                // is 2, so index 3 fails and the method returns false; with an empty list the
                // limit is -1 and every index from 0 up fails.
                if (CameraManager.currentOnFootCamera <= CameraManager.activeOnFootCameras.Count - 1)
                {
                    string s = CameraManager.activeOnFootCameras[CameraManager.currentOnFootCamera];

                    // The same five names EditThisCameraItem_Activated handles, so the item is
                    // enabled exactly when activating it opens an editor.
                    if(s == "onFootHeadGoPro" || s == "onFootShoulderGoPro" || s == "onFootFP" || s == "onFootChestCamera" || s == "onFootDrone")
                    {
                        return true;
                    }

                    return false;
                }
            }
            else if (Game.Player.Character.IsInVehicle())
            {
                // Same bounds rule for the in-vehicle list.
                if (CameraManager.currentInVehicleCamera <= CameraManager.activeInVehicleCameras.Count - 1)
                {
                    string s = CameraManager.activeInVehicleCameras[CameraManager.currentInVehicleCamera];
                    
                    // Only these in-vehicle views have an editor. The default vehicle cameras return
                    // false.
                    if(s == "inVehicleFP" || s == "inVehicleRacingCam" || s == "inVehicleDashCam" || s == "INVEHICLECINEMATICCHASECAM")
                    {
                        return true;
                    }

                    return false;
                }
            }

            // Reached when the index is out of range or the player is neither on foot nor in a
            // vehicle.
            return false;
        }
        #endregion

        /// <summary>
        /// The last camera indices onTick saw; a difference means the player switched camera.
        /// </summary>
        int oldOnFootCameraView = -1;
        int oldInVehicleCameraView = -1;

        /// <summary>
        /// Opens or closes the CollisionFX menu through its own Toggle.
        /// </summary>
        private void CollisionFXButton_Activated(object sender, EventArgs e) { CollisionFXMenu.Toggle(); }

        /// <summary>
        /// Runs every frame. It compares CameraManager's current camera indices against the last
        /// seen values so that Reload runs only on a change, not every frame, then lets the pool
        /// process the menus.
        /// </summary>
        void onTick(object sender, EventArgs eventArgs)
        {
            // On-foot and in-vehicle indices are tracked separately, so a change in either one
            // refreshes the menu; if both change in the same tick, Reload runs twice.
            if (oldOnFootCameraView != CameraManager.currentOnFootCamera)
            {
                oldOnFootCameraView = CameraManager.currentOnFootCamera;
                Reload();
            }

            if (oldInVehicleCameraView != CameraManager.currentInVehicleCamera)
            {
                oldInVehicleCameraView = CameraManager.currentInVehicleCamera;
                Reload();
            }

            // Called every tick, because LemonUI menus are drawn and read for input only while the
            // pool is processed.
            pool.Process();
        }
    }
}
