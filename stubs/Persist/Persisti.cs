// Stand-in for the maker's persistence server (REM) and its client interface Ixvera.IFace.Persisti:
// an in-memory tree of resources (an int type id, attributes by int id holding string values),
// loaded at connect from $OCEROOT/persist.xml. Bools are stored as "1"/"0" and ints are parsed on
// read, so an int read of a bool works. A removed resource stays readable.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Ixvera.IFace.Persisti
{
	public enum AccessType { CLIENT_WRITE, RW_ALL, ONLY_XSRV_WRITABLE, CurrentLevelOnly, ACC_CONFIG_WRITE }

	public enum BackupType { NONE, RESOURCE, BACKUP_ALL, BACKUP_ASK, BACKUP_IN_DEFAULT, Attribute, None, BKA_NORMAL }

	public class AttributeProperties
	{
		public AccessType Access { get; set; }
		public BackupType Backup { get; set; }
	}

	public class ResourceProperties
	{
		public BackupType Backup { get; set; }
		public bool Temporary { get; set; }
		public AccessType Access { get; set; }
		public bool DynamicList { get; set; }
	}

	public class AttributeItem
	{
		public int Id { get; set; }
		public string Value { get; set; }
		public AttributeProperties Properties { get; set; }
	}

	public enum ModulesAttrId
	{
		ATTR_DBID = Ixvera.ctlrsvc.Persist.Types.Rem.ATTR_MODULE_NAME,
		ATTR_SERIAL_NUMBER = 540,
		ATTR_INPUTDEVICE_HAS_DUO_TRAY = 541,
		ATTR_OUTPUTDEVICE_FEED_DIRECTION = 542,
		ATTR_OUTPUTDEVICE_PROCESSING_ORDER = 543,
		ATTR_OUTPUTDEVICE_ORIENTATION = 544,
	}

	// Attribute ids (Id, Name, Present, Enabled, Val) and child resource ids (Type, Children, ListResources)
	// of the engine's resource lists.
	public enum eAttributes { Id = 76, Name = 77, Present = 228, Enabled = 92, Val = 78, Type = 50, Children = 51, ListResources = 52 }

	public enum eInputUnitIds { eInserterTray1 = 5, eInserterTray2 = 6 }

	public enum eOfiConfigIds
	{
		eCoolUnit, ePostFuser, eSlitterInBST, eSlitterInOLF, ePerfOrCreaseInBST, ePerfOrCreaseInOLF, eStaplerInOLF,
		eInteractiveStaplerInOLF, eStackerStaplerInOLF, eExternalFinisher, eFinisher,
	}

	public interface IResource
	{
		bool HasAttribute(int id);
		int GetIntAttribute(int id);
		string GetStringAttribute(int id);
		bool GetBooleanAttribute(int id);
		bool SetIntAttribute(int id, int value);
		bool SetStringAttribute(int id, string value);
		bool SetBooleanAttribute(int id, bool value);
		bool CreateAttribute(AttributeItem item);
		bool HasChildResource(int type);
		IResource GetChildResource(int type);
		IResource GetChildResourceByPath(string path, out bool found);
		IResource GetChildResourceByAttributeValue(int id, string value, out bool found);
		IResource CreateChildResource(int type, ResourceProperties properties, out bool created);
		bool AddChildResource(IResource child);
		bool RemoveChildResource(IResource child);
		bool RemoveChildResourceByAttributeValue(int id, string value);
		List<IResource> GetAllChildResources();
		int GetNofChildResources();
	}

	public interface IServerSession
	{
		IResource GetRoot();
		IResource GetResourceByPath(string path, out bool found);
		IResource CreateResource(int type, ResourceProperties properties, out bool created);
	}

	public interface IPersist
	{
		IServerSession RegisterClient(string name);
	}

	public static class PersistConnector
	{
		/// <summary>Connects to a persistence server whose tree is loaded from $OCEROOT/persist.xml.</summary>
		public static IPersist Connect()
		{
			string root = Environment.GetEnvironmentVariable("OCEROOT") ?? Path.Combine(AppContext.BaseDirectory, "data");
			return new PersistServer(Resource.Load(Path.Combine(root, "persist.xml")));
		}

		private class PersistServer : IPersist, IServerSession
		{
			private readonly Resource mRoot;
			public PersistServer(Resource root) { mRoot = root; }
			public IServerSession RegisterClient(string name) { return this; }
			public IResource GetRoot() { return mRoot; }
			public IResource GetResourceByPath(string path, out bool found) { return mRoot.GetChildResourceByPath(path, out found); }

			public IResource CreateResource(int type, ResourceProperties properties, out bool created)
			{
				created = true;
				return new Resource(type, null);
			}
		}
	}

	internal class Resource : IResource
	{
		private static int smNextNamedType = -1;
		private readonly Dictionary<int, string> mAttributes = new Dictionary<int, string>();
		private readonly List<Resource> mChildren = new List<Resource>();
		public readonly int Type;
		public readonly string Name;

		public Resource(int type, string name)
		{
			Type = type;
			Name = name;
		}

		/// <summary>Resolves an id written as a number or as Class.Member of the persistence schema.</summary>
		private static int? ResolveId(string text)
		{
			if (int.TryParse(text, out int number))
			{
				return number;
			}
			int dot = text.LastIndexOf('.');
			Type owner = dot < 0 ? null : typeof(Resource).Assembly.GetTypes().FirstOrDefault(t => t.Name == text.Substring(0, dot));
			if (owner == null)
			{
				return null;
			}
			string member = text.Substring(dot + 1);
			if (owner.IsEnum)
			{
				return (int)Enum.Parse(owner, member);
			}
			FieldInfo field = owner.GetField(member);
			return field != null && field.FieldType == typeof(int) ? (int)field.GetValue(null) : (int?)null;
		}

		public static Resource Load(string file)
		{
			return FromXml(XElement.Load(file));
		}

		private static Resource FromXml(XElement element)
		{
			string name = (string)element.Attribute("name");
			string type = (string)element.Attribute("type");
			Resource resource = new Resource(type != null ? ResolveId(type).Value : smNextNamedType--, name);
			foreach (XElement attr in element.Elements("attr"))
			{
				int? id = ResolveId((string)attr.Attribute("id"));
				if (id == null)
				{
					throw new InvalidDataException("Unknown attribute id " + attr.Attribute("id"));
				}
				resource.mAttributes[id.Value] = (string)attr.Attribute("value");
			}
			foreach (XElement child in element.Elements("res"))
			{
				resource.mChildren.Add(FromXml(child));
			}
			return resource;
		}

		private string Value(int id)
		{
			if (!mAttributes.TryGetValue(id, out string value))
			{
				throw new KeyNotFoundException("Resource " + (Name ?? Type.ToString()) + " has no attribute " + id);
			}
			return value;
		}

		private bool Set(int id, string value)
		{
			if (!mAttributes.ContainsKey(id))
			{
				return false;
			}
			mAttributes[id] = value;
			return true;
		}

		public bool HasAttribute(int id) { return mAttributes.ContainsKey(id); }
		public int GetIntAttribute(int id) { string v = Value(id); return v == "true" ? 1 : v == "false" ? 0 : int.Parse(v); }
		public string GetStringAttribute(int id) { return Value(id); }
		public bool GetBooleanAttribute(int id) { return GetIntAttribute(id) != 0; }
		public bool SetIntAttribute(int id, int value) { return Set(id, value.ToString()); }
		public bool SetStringAttribute(int id, string value) { return Set(id, value); }
		public bool SetBooleanAttribute(int id, bool value) { return Set(id, value ? "1" : "0"); }

		public bool CreateAttribute(AttributeItem item)
		{
			if (mAttributes.ContainsKey(item.Id))
			{
				return false;
			}
			mAttributes[item.Id] = item.Value ?? "";
			return true;
		}

		public bool HasChildResource(int type) { return mChildren.Any(c => c.Type == type); }
		public IResource GetChildResource(int type) { return mChildren.FirstOrDefault(c => c.Type == type); }

		public IResource GetChildResourceByPath(string path, out bool found)
		{
			Resource current = this;
			foreach (string segment in path.Split('/'))
			{
				int? type = (int?)typeof(Ixvera.ctlrsvc.Persist.Types.Rem).GetField(segment)?.GetValue(null);
				current = current.mChildren.FirstOrDefault(c => c.Name == segment || (c.Name == null && c.Type == type));
				if (current == null)
				{
					break;
				}
			}
			found = current != null;
			return current;
		}

		public IResource GetChildResourceByAttributeValue(int id, string value, out bool found)
		{
			Resource child = mChildren.FirstOrDefault(c => c.mAttributes.TryGetValue(id, out string v) && v == value);
			found = child != null;
			return child;
		}

		public IResource CreateChildResource(int type, ResourceProperties properties, out bool created)
		{
			created = true;
			return new Resource(type, null);
		}

		public bool AddChildResource(IResource child)
		{
			if (!(child is Resource resource) || mChildren.Contains(resource))
			{
				return false;
			}
			mChildren.Add(resource);
			return true;
		}

		public bool RemoveChildResource(IResource child) { return child is Resource resource && mChildren.Remove(resource); }

		public bool RemoveChildResourceByAttributeValue(int id, string value)
		{
			IResource child = GetChildResourceByAttributeValue(id, value, out bool found);
			return found && RemoveChildResource(child);
		}

		public List<IResource> GetAllChildResources() { return mChildren.Cast<IResource>().ToList(); }
		public int GetNofChildResources() { return mChildren.Count; }
	}
}
