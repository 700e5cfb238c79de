/*
 * Registers or unregisters a DLL folder with Visual Studio and with the ASP.NET assemblies list in
 * the .NET 1.1 machine.config. Main reads five positional arguments and dispatches to Install or
 * Uninstall, which call InstallToVS and WriteToMachineConfig in opposite orders. Each step catches
 * and logs its own exceptions, so one failing step does not stop the next.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using Microsoft.Win32;
using JalveVex.Installation;

namespace JalveVex.Installation
{
	public class OlapInstaller
	{

		[STAThread]
		private static void Main(string[] arg)
		{
			try
			{
				// "i" installs and any other value uninstalls; too few arguments throw here and
				// are logged by the outer catch.
				bool install = arg[0] == "i";
				string windowsFolder = arg[1];
				string dllFolder = arg[2];
				bool installToGAC = arg[3] == "1";
				bool installToVS = arg[4] == "1";
				if (install)
				{
					Install(installToGAC, installToVS, windowsFolder, dllFolder);
				}
				else
				{
					Uninstall(windowsFolder, dllFolder);
				}
			}
			catch(Exception e)
			{
				WriteLog(e, "");
			}
		}

		private static void Install(bool installToGAC, bool installToVS, string windowsFolder, string dllFolder)
		{
			try
			{
				// The flag is inverted: when the fifth argument is not "1", the Visual Studio
				// entry is removed rather than added.
				InstallToVS(false == installToVS, dllFolder);
				WriteToMachineConfig(false, windowsFolder, dllFolder);
			}
			catch(Exception e)
			{
				WriteLog(e, "");
			}
		}

		private static void Uninstall(string windowsFolder, string dllFolder)
		{
			try
			{
				WriteToMachineConfig(true, windowsFolder, dllFolder);
				InstallToVS(true, dllFolder);
			}
			catch(Exception e)
			{
				WriteLog(e, "");
			}
		}

		private static void InstallToVS(bool remove, string dllFolders)
		{
			try
			{
				string[] assemblyNames = new string[]{dllFolders + @"\JalveVex.Olap.dll"};
				AddToVS.Start("OLAP ModelKit", remove, assemblyNames);
			}
			catch(Exception e)
			{
				WriteLog(e, "");
			}
		}


		private static void WriteToMachineConfig(bool remove, string windowsFolder, string dllFolders)
		{
			try
			{
				string fileName = windowsFolder + @"\Microsoft.NET\Framework\v1.1.4322\CONFIG\machine.config";
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.Load(fileName);

				// Walks system.web, then compilation, then assemblies; if any level is missing,
				// nothing is saved.
				XmlElement node = GetNode(doc.DocumentElement, "system.web");
				if (node != null)
				{
					node = GetNode(node, "compilation");
					if (node != null)
					{
						node = GetNode(node, "assemblies");
						if (node != null)
						{
							// Each DLL is loaded only to read its full name; one that fails to
							// load is logged and skipped.
							string[] dlls = Directory.GetFiles(dllFolders, "*.dll");
							for (int i = 0; i < dlls.Length; i++)
							{
								try
								{
									Assembly ass = Assembly.LoadFrom(dlls[i]);
									AddAssembly(node, ass.FullName, remove);
								}
								catch(Exception e)
								{
									WriteLog(e, "");
								}
							}
							doc.Save(fileName);
						}
					}
				}
			}
			catch(Exception e)
			{
				WriteLog(e, "");
			}
		}


		private static XmlElement GetNode(XmlElement node, string nodeName)
		{
			// Only direct children are searched, and the first match wins.
			for (int i = 0; i < node.ChildNodes.Count; i++)
			{
				if (node.ChildNodes[i].Name == nodeName)
				{
					return (XmlElement)node.ChildNodes[i];
				}
			}
			return null;			
		}

		private static void AddAssembly(XmlElement node, string assemblyName, bool remove)
		{
			// Iterating backwards keeps indexes valid while RemoveChild deletes entries. Only the
			// part before the first comma is compared, so an entry for any version of the same
			// assembly is replaced rather than duplicated.
			for (int i = node.ChildNodes.Count - 1; i >= 0; i--)
			{
				try
				{
					XmlElement el = node.ChildNodes[i] as XmlElement;
					if (el != null)
					{
						string attr = el.GetAttribute("assembly");
						if (attr.Split(',')[0] == assemblyName.Split(',')[0])
						{
							node.RemoveChild(el);
						}
					}
				}
				catch(Exception e)
				{
					WriteLog(e, "");
				}

			}
			if (false == remove)
			{
				XmlDocument doc = node.OwnerDocument;
				XmlElement addNode = doc.CreateElement("add");

				XmlAttribute attr = doc.CreateAttribute("assembly");
				attr.Value = assemblyName;
				addNode.Attributes.Append(attr);

				node.AppendChild(addNode);
			}
		}

		private static void WriteLog(Exception e, string message)
		{
			// Every caller passes an empty message, so only the exception text is written.
			Console.Error.WriteLine("{0}{1}", message, e);
		}
	}
}
