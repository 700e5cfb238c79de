/*
 * Starts a Visual Studio automation instance through COM and deletes the first toolbox tab whose
 * name matches, along with its items. Unless removal was asked for, it then recreates the tab and
 * adds each DLL path that exists as a .NET component. Start runs the sequence InitDTE,
 * GetToolBoxTab, RemoveToolBox, CreateToolBoxTab and AddLibToToolBox, then quits the instance.
 * Every exception is swallowed, so the caller gets no signal of success or failure.
 */
#define USE_TOOLBOX
using System;
using System.IO;


namespace JalveVex.Installation
{
	public class AddToVS
	{        
        public static void Start(string tabName, bool remove, string[] dllNames)
        {
            try
            {
                // InitDTE returns null on any failure, in which case no toolbox work is attempted.
                EnvDTE.DTE dte = InitDTE();
                if (dte != null)
                {
                    try
                    {
                        EnvDTE.ToolBoxTab toolBoxTab = GetToolBoxTab(tabName, dte);
						if (toolBoxTab != null)
						{
							// An existing tab is always removed first, so a reinstall replaces the
							// tab instead of adding a second one with the same name. With remove
							// set to true, this is the only change made.
							RemoveToolBox( toolBoxTab);
							toolBoxTab = null;
						}
						if (!remove)
						{
							toolBoxTab = CreateToolBoxTab(tabName, dte);
                            foreach (string lib in dllNames)
						    {                                
                                AddLibToToolBox(lib, toolBoxTab);
						    }
						}
                    }
                    catch (Exception e)
                    {
                    }
                    finally
                    {
                        // Quitting in finally closes the instance created by InitDTE even when the
                        // tab work throws.
                        dte.Quit(); dte = null;
                    }
                }
            }
            catch (Exception e)
            {
            }
        }
        private static EnvDTE.ToolBoxTab CreateToolBoxTab(string name, EnvDTE.DTE dteObject)
        {
            EnvDTE.Window wndToolBox = dteObject.Windows.Item(EnvDTE.Constants.vsWindowKindToolbox);
			
            EnvDTE.ToolBoxTabs toolBoxTabs = ((EnvDTE.ToolBox)(wndToolBox.Object)).ToolBoxTabs;
			
            EnvDTE.ToolBoxTab toolBoxTab = toolBoxTabs.Add(name);
						
			wndToolBox.Visible = true;
			
						
			// The empty string passes no arguments to the command.
			wndToolBox.DTE.ExecuteCommand("View.PropertiesWindow", "");

			return toolBoxTab;
        }
		
		private static EnvDTE.ToolBoxTab GetToolBoxTab(string name, EnvDTE.DTE dteObject)
        {
            try

            {

                EnvDTE.Window wndToolBox = dteObject.Windows.Item(EnvDTE.Constants.vsWindowKindToolbox);

                EnvDTE.ToolBoxTabs toolBoxTabs = ((EnvDTE.ToolBox)(wndToolBox.Object)).ToolBoxTabs;

                EnvDTE.ToolBoxTab toolBoxTab = null;

                // EnvDTE collections are indexed from 1, so the loop runs from 1 to Count
                // inclusive. string.Equals compares ordinally, so names must match
                // case-sensitively, and the first match wins.
                for (int i = 1; i <= toolBoxTabs.Count; i++)

                {

                    toolBoxTab = toolBoxTabs.Item(i);

                    if (toolBoxTab.Name.Equals(name))

                        return toolBoxTab;



                }

            }

            catch (Exception e)

            {

            }



            return null;

        }

        private static void AddLibToToolBox(string pathToLib, EnvDTE.ToolBoxTab toolBoxTab)
        {
            try
            {
                // A path with no file behind it, or a null tab, is skipped silently.
                if (File.Exists(pathToLib) && toolBoxTab != null)
                {
                    toolBoxTab.Activate();

                    // An exception from activating, selecting or adding skips only this library;
                    // the caller's loop goes on with the next one.
                    toolBoxTab.ToolBoxItems.Item(1).Select();
                    // The tab's own name is passed as the item name for every library added.
                    toolBoxTab.ToolBoxItems.Add(toolBoxTab.Name, pathToLib, EnvDTE.vsToolBoxItemFormat.vsToolBoxItemFormatDotNETComponent);
                }
            }
            catch (Exception e)
            {
            }
        }

        private static void RemoveToolBox(EnvDTE.ToolBoxTab toolBoxTab)
        {
            try
            {
                // ToolBoxItems is indexed from 1, as in GetToolBoxTab; deleting from Count down to 1
                // keeps the lower indices in place, and a failed delete is skipped so the tab itself
                // is still deleted.
                for (int i = toolBoxTab.ToolBoxItems.Count; i >= 1; i--)
                {
                    try
                    {
                        toolBoxTab.ToolBoxItems.Item(i).Delete();
                    }
                    catch (Exception e)
                    {
                    }
                }

                toolBoxTab.Delete();
            }
            catch (Exception e)
            {
            }

        }

        private static EnvDTE.DTE InitDTE()
        {
            try
            {
                // Get the type from the ProgID for the type of the EnvDTE automation object.
                Type t = Type.GetTypeFromProgID("VisualStudio.DTE");

                // Create an instance of the EnvDTE automation object for the specified
                // registered programmatic identifier (ProgID).
                EnvDTE.DTE dteObject = System.Activator.CreateInstance(t) as EnvDTE.DTE;

                // The 'as' cast yields null if the created object is not a DTE. An unregistered
                // ProgID makes the type null, so CreateInstance throws and the catch returns null.
                return dteObject;
            }
            catch (Exception e)
            {
                return null;
            }
        }
	}
}
