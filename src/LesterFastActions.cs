/*
 * Shows a menu, toggled with NumPad9, where the player pays in-game money either to clear their
 * wanted level or to get a map waypoint to a nearby boat, plane or helicopter. The constructor
 * reads prices and search ranges from an INI file before building the menu, so the item texts can
 * show the loaded prices. Each tick the menu pool runs, and choosing an item goes through
 * ItemSelecterEvent to one action method. Each action checks the player's money, then searches,
 * then charges only if it succeeds, and finally sets a waypoint or clears the wanted level and
 * gives feedback.
 */
using System;
using GTA;
using GTA.Native;
using GTA.Math;
using GTA.UI;
using System.Collections.Generic;
using NativeUI;
using System.Windows.Forms;

namespace LesterFastActions
{
    public class LesterFastActions : Script
    {
		// INI File loaded
        ScriptSettings Config;
		
		// Others vars
		int varWantedLevelCost;
		/// <summary>
		/// Prices in dollars, assigned only in LoadIniFile. They keep their default of 0 if loading
		/// fails.
		/// </summary>
		int varFindBoatCost;
		int varFindPlaneCost;
		int varFindHeliCost;
		/// <summary>
		/// Search radii, compared against World.GetDistance between a candidate vehicle and the
		/// player's position.
		/// </summary>
		float varFindBoatMaxDistance;
		float varFindPlaneMaxDistance;
		float varFindHeliMaxDistance;
		
		// Menu
		MenuPool menuPool;
		/// <summary>
		/// The single menu registered in menuPool. The four items are kept as fields so
		/// ItemSelecterEvent can match the chosen item by reference.
		/// </summary>
		UIMenu lesterMenu;
		UIMenuItem menu_ClearWantedLevel;
		UIMenuItem menu_FindBoat;
		UIMenuItem menu_FindPlane;
		UIMenuItem menu_FindHeli;

		public LesterFastActions()
        {
			// Requirements, Load ini, menu pool
			LoadIniFile("scripts//LesterFastActions.ini");
			// Order matters here: LoadIniFile must fill the price fields before SetupMenu writes
			// them into item descriptions, and menuPool must exist before SetupMenu calls
			// menuPool.Add.
			menuPool = new MenuPool();
			
			// Menu initialize
			SetupMenu();
			// Subscribed only after SetupMenu, because lesterMenu is null until then.
			lesterMenu.OnItemSelect += ItemSelecterEvent;

			// Events
			Tick += onTick;
			KeyDown += OnKeyDown;
            KeyUp += OnKeyUp;
        }
		
		// OnTick
		private void onTick(object sender,EventArgs e)
		{
			// ProcessMenus draws the menu and handles its input on every frame. Without it the
			// menu would never show or react.
			if (menuPool != null)
			{
				menuPool.ProcessMenus();
			}
		}
		
		// Keyboard Events

		private void OnKeyUp(System.Object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// The toggle runs on key release, so holding the key flips the menu only once.
			if (e.KeyCode == Keys.NumPad9)
			{
				if (!lesterMenu.Visible)
				{
					lesterMenu.Visible = true;
					return;
				}
				else if (lesterMenu.Visible)
				{
					lesterMenu.Visible = false;
					return;
				}
			}
		}
		
		private void OnKeyDown(System.Object sender, System.Windows.Forms.KeyEventArgs e)
		{
			
		}

		#region Script Functions
		// Load INI File
		private void LoadIniFile(string iniName)
		{
			try
			{
				// Each GetValue falls back to its default when the key is missing. The fields are
				// assigned only after every read, so a failure partway through leaves all of them
				// at 0.
				Config = GTA.ScriptSettings.Load(iniName);
				int wantedlevelcost = Config.GetValue<int>("Settings","WantedLevelBaseCost",5000);
				int findboatcost = Config.GetValue<int>("Settings","FindBoatCost",5000);
				int findplanecost = Config.GetValue<int>("Settings","FindPlaneCost",10000);
				int findhelicost = Config.GetValue<int>("Settings","FindHeliCost",8000);
				float findboatmaxdistance = Config.GetValue<float>("Settings","FindBoatMaxDistance",10000);
				float findplanemaxdistance = Config.GetValue<float>("Settings","FindPlaneMaxDistance",10000);
				float findhelimaxdistance = Config.GetValue<float>("Settings","FindHeliMaxDistance",10000);
				
				this.varWantedLevelCost = wantedlevelcost;
				this.varFindBoatCost = findboatcost;
				this.varFindPlaneCost = findplanecost;
				this.varFindHeliCost = findhelicost;
				this.varFindBoatMaxDistance = findboatmaxdistance;
				this.varFindPlaneMaxDistance = findplanemaxdistance;
				this.varFindHeliMaxDistance = findhelimaxdistance;
				
			}
			catch(Exception)
			{
				GTA.UI.Notification.Show("Cannot Load LesterFastActions configuration file.",true);
			}
		}		
		
		// Set Waypoint
		void setWaypoint(float coordx, float coordy)
		{
			// Any existing waypoint is removed first so the new one replaces it. SET_NEW_WAYPOINT
			// takes only X and Y, so the vehicle's height is dropped.
			if(Function.Call<bool>(Hash.IS_WAYPOINT_ACTIVE))
			{
				Function.Call(Hash.DELETE_WAYPOINT);
			}
			Function.Call(Hash.SET_NEW_WAYPOINT,coordx,coordy);
		}
		
		// Find Boat
		void FindBoat()
		{
			// Each string converts to a Model. The list limits GetAllVehicles to these boat
			// models.
			List<Model> boatList = new List<Model>
			{
				"Dinghy",
				"Dinghy2",
				"Dinghy3",
				"Dinghy4",
				"Jetmax",
				"Marquis",
				"Seashark",
				"Seashark2",
				"Seashark3",
				"Speeder",
				"Speeder2",
				"Squalo",
				"Suntrap",
				"Toro",
				"Toro2",
				"Tropic",
				"Tropic2",
				"Tug",
				"Submersible",
				"Submersible2"
			};
			
			bool isFound = false;
			Vector3 coords = new Vector3();
			Vehicle findedBoat = null;
			
			// Money is checked before searching, so a player who cannot pay learns nothing and is
			// not charged.
			if(GTA.Game.Player.Money < this.varFindBoatCost)
			{
				GTA.UI.Screen.ShowSubtitle("Lester: You need ~g~$"+this.varFindBoatCost+"~w~ to find a boat.",4000);
				return;
			}
			else
			{
				foreach(Vehicle v in World.GetAllVehicles(boatList.ToArray()))
				{
					// The loop takes the first match in enumeration order, not the nearest one,
					// and skips the vehicle the player is sitting in. With a radius of 10000, a
					// boat 12000 units away is ignored.
					if(v != null && v != Game.Player.Character.CurrentVehicle && World.GetDistance(v.Position,Game.Player.Character.Position) <= this.varFindBoatMaxDistance)
					{
						isFound = true;
						findedBoat = v;
						coords = v.Position;
						break;
					}
				}

				// isFound and findedBoat are always set together, so either check alone gives the
				// same result.
				if(findedBoat != null && isFound == true)
				{
					// Money is taken only once a boat has been found. A failed search costs
					// nothing.
					GTA.Game.Player.Money -= this.varFindBoatCost;
					GTA.UI.Notification.Show("Lester: You paid $"+this.varFindBoatCost.ToString()+" to find a boat.",true);
					setWaypoint(coords.X,coords.Y);
					GTA.UI.Screen.ShowSubtitle("Lester: Great, i found a ~g~"+findedBoat.DisplayName+"~w~ near you position go to the ~g~waypoint~w~ on your map.",4000);
					GTA.Native.Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "Mission_Pass_Notify", "DLC_HEISTS_GENERAL_FRONTEND_SOUNDS", 1);
				}
				else
				{
					GTA.UI.Screen.ShowSubtitle("Lester: Sorry there are ~r~not boats~w~ near you position.",4000);
					return;
				}
			}	
		}
		
		// Find Plane
		void FindPlane()
		{
			List<Model> planeList = new List<Model>
			{
				"Besra",
				"Blimp",
				"Blimp2",
				"CargoPlane",
				"Cuban800",
				"Dodo",
				"Duster",
				"Hydra",
				"Jet",
				"Lazer",
				"Luxor",
				"Luxor2",
				"Mammatus",
				"Miljet",
				"Nimbus",
				"Shamal",
				"Stunt",
				"Titan",
				"Velum",
				"Velum2",
				"Vestra"				
			};
			
			bool isFound = false;
			Vector3 coords = new Vector3();
			Vehicle findedPlane = null;
			
			if(GTA.Game.Player.Money < this.varFindPlaneCost)
			{
				GTA.UI.Screen.ShowSubtitle("Lester: You need ~g~$"+this.varFindPlaneCost+"~w~ to find a plane.",4000);
				return;
			}
			else
			{
				// Same search as FindBoat, using the plane models and varFindPlaneMaxDistance,
				// with the first match winning.
				foreach(Vehicle v in World.GetAllVehicles(planeList.ToArray()))
				{
					if(v != null && v != Game.Player.Character.CurrentVehicle && World.GetDistance(v.Position,Game.Player.Character.Position) <= this.varFindPlaneMaxDistance)
					{
						isFound = true;
						findedPlane = v;
						coords = v.Position;
						break;
					}
				}

				if(findedPlane != null && isFound == true)
				{
					// Charged only after a plane has been found.
					GTA.Game.Player.Money -= this.varFindPlaneCost;
					GTA.UI.Notification.Show("Lester: You paid $"+this.varFindPlaneCost.ToString()+" to find a plane.",true);
					setWaypoint(coords.X,coords.Y);
					GTA.UI.Screen.ShowSubtitle("Lester: Great, i found a ~g~"+findedPlane.DisplayName+"~w~ near you position go to the ~g~waypoint~w~ on your map.",4000);
					GTA.Native.Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "Mission_Pass_Notify", "DLC_HEISTS_GENERAL_FRONTEND_SOUNDS", 1);
				}
				else
				{
					GTA.UI.Screen.ShowSubtitle("Lester: Sorry there are ~r~not planes~w~ near you position.",4000);
					return;
				}
			}	
		}
		
		// Find Heli
		void FindHeli()
		{
			List<Model> heliList = new List<Model>
			{
				"Annihilator",
				"Buzzard",
				"Buzzard2",
				"Cargobob",
				"Cargobob2",
				"Cargobob3",
				"Cargobob4",
				"Frogger",
				"Frogger2",
				"Maverick",
				"Savage",
				"Skylift",
				"Supervolito",
				"Supervolito2",
				"Swift",
				"Swift2",
				"Valkyrie",
				"Valkyrie2",
				"Volatus"				
			};
			
			bool isFound = false;
			Vector3 coords = new Vector3();
			Vehicle findedHeli = null;
			
			if(GTA.Game.Player.Money < this.varFindHeliCost)
			{
				GTA.UI.Screen.ShowSubtitle("Lester: You need ~g~$"+this.varFindHeliCost+"~w~ to find a helicopter.",4000);
				return;
			}
			else
			{
				// Same search as FindBoat, using the helicopter models and varFindHeliMaxDistance.
				foreach(Vehicle v in World.GetAllVehicles(heliList.ToArray()))
				{
					if(v != null && v != Game.Player.Character.CurrentVehicle && World.GetDistance(v.Position,Game.Player.Character.Position) <= this.varFindHeliMaxDistance)
					{
						isFound = true;
						findedHeli = v;
						coords = v.Position;
						break;
					}
				}

				if(findedHeli != null && isFound == true)
				{
					// Charged only after a helicopter has been found.
					GTA.Game.Player.Money -= this.varFindHeliCost;
					GTA.UI.Notification.Show("Lester: You paid $"+this.varFindHeliCost.ToString()+" to find a helicopter.",true);
					setWaypoint(coords.X,coords.Y);
					GTA.UI.Screen.ShowSubtitle("Lester: Great, i found a ~g~"+findedHeli.DisplayName+"~w~ near you position go to the ~g~waypoint~w~ on your map.",4000);
					GTA.Native.Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "Mission_Pass_Notify", "DLC_HEISTS_GENERAL_FRONTEND_SOUNDS", 1);
				}
				else
				{
					GTA.UI.Screen.ShowSubtitle("Lester: Sorry there are ~r~not helicopters~w~ near you position.",4000);
					return;
				}
			}	
		}
		
		// Clear Wanted Level
		void ClearWantedLevel()
		{
			int playerwanted = GTA.Game.Player.WantedLevel;
			// The cost scales with stars. For example, a base of 5000 at 3 stars gives 15000. At 0
			// stars this is 0, but the method returns before using it.
			int finalcost = this.varWantedLevelCost * playerwanted;
			
			if(playerwanted <= 0)
			{
				GTA.UI.Notification.Show("Lester: You dont have wanted level.",false);
				return;
			}
			else
			{
				// When the player cannot pay, the subtitle shows both the total and the star
				// count, and nothing changes.
				if(GTA.Game.Player.Money < finalcost)
				{
					GTA.UI.Screen.ShowSubtitle("Lester: You need ~g~$"+finalcost+"~w~ to remove your wanted level ("+playerwanted+")",4000);
					return;
				}
				else
				{
					// Take money
					GTA.Game.Player.Money -= finalcost;
					// Cleared only after the payment has been taken.
					GTA.Game.Player.WantedLevel = 0;
					GTA.UI.Notification.Show("Lester: You paid $"+finalcost.ToString()+" to clear your crimes.",true);
					GTA.Native.Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "Mission_Pass_Notify", "DLC_HEISTS_GENERAL_FRONTEND_SOUNDS", 1);
				}
			}
		}
		#endregion
		#region Menu Events
		/// <summary>
		/// Descriptions are built once from the price fields as loaded at construction. The
		/// wanted-level item shows no price because its cost depends on the star count at the
		/// moment it is chosen.
		/// </summary>
		void SetupMenu()
		{
			// Set menu
			lesterMenu = new UIMenu("Lester","Lester Services");
			menuPool.Add(lesterMenu);

			// Items
			menu_ClearWantedLevel = new UIMenuItem("Clear Wanted Level","Clear your crimes paying a reasonable quantity.");
			// Concatenation fixes the price text at this point. Later changes to varFindBoatCost
			// would not update it.
			menu_FindBoat = new UIMenuItem("Find Near Boat","Find a boat near you position for $"+this.varFindBoatCost.ToString());
			menu_FindPlane = new UIMenuItem("Find Near Plane","Find a plane near you position for $"+this.varFindPlaneCost.ToString());
			menu_FindHeli = new UIMenuItem("Find Near Helicopter","Find a helicopter near you position for $"+this.varFindHeliCost.ToString());
			
			// Other settings
			lesterMenu.AddItem(menu_ClearWantedLevel);
			lesterMenu.AddItem(menu_FindBoat);
			lesterMenu.AddItem(menu_FindPlane);
			lesterMenu.AddItem(menu_FindHeli);

		}
		
	    /// <summary>
	    /// Only the item reference decides the action; index is ignored. Unknown items do nothing.
	    /// </summary>
	    void ItemSelecterEvent(UIMenu sender, UIMenuItem item, int index)
		{
			// Item with index 0
			if(item == menu_ClearWantedLevel)
			{
				ClearWantedLevel();
			}
			else if(item == menu_FindBoat)
			{
				FindBoat();
			}
			else if(item == menu_FindPlane)
			{
				FindPlane();
			}
			else if(item == menu_FindHeli)
			{
				FindHeli();
			}
		}
		#endregion
    }
}
