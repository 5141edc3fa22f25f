using System;
using System.Collections.Generic;
using System.Linq;
using Ixvera.IFace.Systemconfig;
using Ixvera.Proglibs.Dus;

/*
 * The MriTrie allows to register resources in a tree with subnodes in the form of
 * MriTrie/Node1/Node2/etc and subleafs in the form of MriTrie/Node1/..../ResourceName.
 * Besides the fact that this structure allows for registration of resources, it also
 * allows configuration of resources by way of the ConfigureResource method. Configuration
 * works on the levels mentioned above and thus ConfigureResource(MriTrie/Node, configuredresource)
 * will set the configured resource for all resources below that level in the MriTrie.
 * 
 * In case either kind of configuration fails, the trie will be set to an ambigiuous state.
 **/
namespace Ixvera.Ctlrsvc.Config2
{
	/// <summary>
	/// Node payload. The level doubles as the node's id: MriTrie hands out 1, 2, 3, ... from a
	/// counter, and 0 is used only as the parent id of top-level segments.
	/// </summary>
	internal struct MriTrieNode
	{
		public int level;
		public bool ambiguous;
		public IModularResource resource;
		public bool ambiguousConfig;
		public IModularResource configuredResource;

		/*
		 * constructor for struct should be allowed to change in c#
		 * not specifying level will default level value in member intialization to zero
		 */
		public MriTrieNode(int lvl = 0)
		{
			level = lvl;
			ambiguous = false;
			resource = null;
			ambiguousConfig = false;
			configuredResource = null;
		}
	}

	internal struct CombineMriKeyNode
	{
		public MriTrieKey Key;
		public MriTrieNode Node;

		public CombineMriKeyNode(MriTrieKey key, MriTrieNode node)
		{
			this.Key = key;
			this.Node = node;
		}
	}

	/// <summary>
	/// Flat list of key/node pairs, where a key is a path segment plus its parent node's level. For
	/// example, adding "A/B" to an empty trie creates {A,0} with level 1 and {B,1} with level 2.
	/// Nodes are structs, so every change is made on a copy and written back at the same index,
	/// which keeps the stored indices valid.
	/// </summary>
	internal class MriTrie
	{
		private int mLevel;
		private List<CombineMriKeyNode> mNodes = new List<CombineMriKeyNode>();

		/// <summary>
		/// locate node of mri in trie based on mode.
		/// </summary>
		private int Locate(string mri, LocateMode mode)
		{
			MriTrieKey locateMriKey = default(MriTrieKey);

			int locateIndex = -1;

			// Empty segments are dropped, so "/A//B/" locates the same node as "A/B". An mri with
			// no segments returns -1.
			string[] mriParts = mri.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

			foreach (string mriPart in mriParts)
			{
				locateMriKey.name = mriPart;

				// 1. locate existing.
				int found = mNodes.FindIndex(x => x.Key == locateMriKey );
				if (found != -1)
				{

					// 2. also create parent node based on configuration.
					if ((mode == LocateMode.LOCATE_CONFIGURE) && (locateIndex != -1) && (mNodes.ElementAt(locateIndex).Node.configuredResource == null))
					{
						// set configured resource of previous ancestor to Available.
						CombineMriKeyNode tmpCombineMriKeyNode = mNodes[locateIndex];
						tmpCombineMriKeyNode.Node.configuredResource = new AvailableResource();
						mNodes.RemoveAt(locateIndex);
						mNodes.Insert(locateIndex, tmpCombineMriKeyNode);
					}

					locateIndex = found;
				}
				else if (mode == LocateMode.LOCATE_CREATE)
				{
					// 3. else must create new node(for parent node) if mode is create.
					mNodes.Add(new CombineMriKeyNode(locateMriKey, new MriTrieNode(++mLevel)));
					locateIndex = mNodes.Count - 1;
				}
				else
				{
					/*
					 * Reason: at startup of the engine sometimes resources are not known (yet).
					 * For example the gpclient is not (yet) checking for attached decks.
					 * When a resource with  SetConfiguration(MriTrie/Node1/), cause {Node1,1} to be not found (exact match)
					 * then fallback must set locateIndex=-1 to prevent SetConfiguration to configure
					 * leafs with that configuration (which are all of Node1's children).
					 * partialMatch can then lookup {Node1,0} if its exists.
					 */
					if (mode != LocateMode.LOCATE_PARTIAL || 
	                    locateIndex == -1 || 
	                    !(mNodes.ElementAt(locateIndex).Node.configuredResource != null &&
	                        mNodes.ElementAt(locateIndex).Node.configuredResource.GetMriInfo() != MriInfo.Available)
	                        )
					{
						locateIndex = -1;
					}

					break;
				}
				// The next segment is looked up as a child of the node just found.
				locateMriKey.level = mNodes.ElementAt(locateIndex).Node.level;
			}
			return locateIndex;
		}

		/// <summary>
		/// Adds resource to trie node for given mri.
		/// </summary>
		public void AddResource(string mri, ref IModularResource resource)
		{
			int foundIndex = Locate(mri, LocateMode.LOCATE_CREATE);

			// nodes tagged as ambiguous cannot be extended with additional resources.
			if (mNodes[foundIndex].Node.ambiguous)
			{
				resource = null;
				return;
			}

			// 4. adding resource
			CombineMriKeyNode tmpCombineMriKeyNode;
			// A second resource at the same mri is a conflict. The first one is dropped as well,
			// so GetResource returns null for this mri from now on.
			if (mNodes[foundIndex].Node.resource != null)
			{
				Dus.Trace3(("Ambiguous resource [mri=" + mri + ", first type="+ mNodes[foundIndex].Node.resource.GetMriInfo()+ ",  type= "+ resource.GetMriInfo()+"]."));
				tmpCombineMriKeyNode = mNodes[foundIndex];
				// update trie for ambiguous resource: mark node as ambiguous, clear node resource.
				tmpCombineMriKeyNode.Node.ambiguous = true;
				tmpCombineMriKeyNode.Node.resource = null;
				mNodes.RemoveAt(foundIndex);
				mNodes.Insert(foundIndex, tmpCombineMriKeyNode);

				resource = null;
				return;
			}

			tmpCombineMriKeyNode = mNodes[foundIndex];
			tmpCombineMriKeyNode.Node.resource = resource;
			mNodes.RemoveAt(foundIndex);
			mNodes.Insert(foundIndex, tmpCombineMriKeyNode);
		}

		/// <summary>
		/// Configures configuration for given mri, which updates all leafs in trie with given configured resource.
		/// </summary>
		public void ConfigureResource(string mri, IModularResource resource)
		{
			int foundIndex = Locate(mri, LocateMode.LOCATE_CONFIGURE);

			// Configure mode never creates nodes, so the full mri must already have been added
			// with AddResource.
			Dus.Assert(foundIndex != -1, "Configured resource must have a supported mri [mri = " + mri + "].");

			// nodes tagged as ambiguousConfig cannot be extended with additional configurations.
			if (mNodes[foundIndex].Node.ambiguousConfig)
			{
				resource = null;
				return;
			}

			// 5. configure resource
			CombineMriKeyNode tmpCombineMriKeyNode;
			// consider only new configuration as conflicting if the previous one was not AVAILABLE
			if ((mNodes[foundIndex].Node.configuredResource != null) && (mNodes[foundIndex].Node.configuredResource.GetMriInfo() != MriInfo.Available))
			{
				Dus.Trace3(("Ambiguous resource configuration [mri=" + mri + " first type=" + mNodes[foundIndex].Node.configuredResource.GetMriInfo() + ", type=" + resource.GetMriInfo() + "]."));
				// After a conflict the node holds Available, and ambiguousConfig blocks every
				// later configuration of it.
				tmpCombineMriKeyNode = mNodes[foundIndex];
				// update trie for ambiguous configuration: mark node as ambiguous, configured with available resource.
				tmpCombineMriKeyNode.Node.ambiguousConfig = true;
				tmpCombineMriKeyNode.Node.configuredResource = new AvailableResource();
				mNodes.RemoveAt(foundIndex);
				mNodes.Insert(foundIndex, tmpCombineMriKeyNode);
				resource = null;
				return;
			}

			tmpCombineMriKeyNode = mNodes[foundIndex];
			tmpCombineMriKeyNode.Node.configuredResource = resource;
			mNodes.RemoveAt(foundIndex);
			mNodes.Insert(foundIndex, tmpCombineMriKeyNode);
		}

		/// <summary>
		/// get pure resource by exact mri. Return null if not found.
		/// </summary>
		public IModularResource GetResource(string mri )
		{
			IModularResource retResource = null;
			int foundIndex = Locate(mri, LocateMode.LOCATE_EXACT);
			if (foundIndex != -1)
				retResource = mNodes.ElementAt(foundIndex).Node.resource;

			// return null when resource(mri) does not exist.
			return retResource;
		}

		/// <summary>
		/// get resource (as configured by Configure(mri,type) calls). Return null if not found.
		/// </summary>
		public IModularResource GetConfiguredResource(string mri)
		{
            IModularResource retResource = null;
            // When trailing segments are missing, this falls back to the nearest existing
            // ancestor's configuration. For example, "Deck/Tray1" with no Tray1 node returns
            // Deck's configured resource. If the full mri exists, that node's own value is
            // returned, which may be null.
            int foundIndex = Locate(mri, LocateMode.LOCATE_PARTIAL);

            if (foundIndex != -1)
                retResource = mNodes.ElementAt(foundIndex).Node.configuredResource;
            // return null when resource(mri) does not exist.
            return retResource;
        }

		/// <summary>
		/// clear trie. all nodes are removed.
		/// </summary>
		public void Clear()
		{
			// Resetting the counter restarts node ids at 1, so keys built before Clear would match
			// the new nodes.
			mLevel = 0;
			mNodes.Clear();
		}
	}

	/// <summary>
    /// MriInfo class for Available
    /// </summary>
	internal class AvailableResource : IModularResource
	{
		/// <summary>
		/// This is the marker for no specific configuration. ConfigureResource overwrites it
		/// without a conflict, and partial lookup does not fall back to it.
		/// </summary>
		public MriInfo GetMriInfo()
		{
			return MriInfo.Available;
		}
	}

	/// <summary>
    /// MriInfo class for Module
    /// </summary>
	internal class ModuleResource : IModularResource
	{
		public Module_Type mModule;
		public ModuleResource(Module_Type module) { mModule = module; }

		public MriInfo GetMriInfo()
		{
			return MriInfo.Module;
		}
	}

	/// <summary>
    /// MriInfo class for InputTray
    /// </summary>
	internal class InputTrayResource : IModularResource
	{
		public InputTray_Type mInputTray;
		public InputTrayResource(InputTray_Type inputTray) { mInputTray = inputTray; }

		public MriInfo GetMriInfo()
		{
			return MriInfo.InputTray;
		}
	}

	/// <summary>
    /// MriInfo class for WasteBin
    /// </summary>
	internal class WasteBinResource : IModularResource
	{
		public WasteBin_Type mWasteBin;
		public WasteBinResource(WasteBin_Type wasteBin) { mWasteBin = wasteBin; }

		public MriInfo GetMriInfo()
		{
			return MriInfo.WasteBin;
		}
	}

	/// <summary>
    /// MriInfo class for Controller
    /// </summary>
	internal class ControllerResource : IModularResource
	{
		public MriInfo GetMriInfo()
		{
			return MriInfo.Controller;
		}
	}

	/// <summary>
    /// MriInfo class for OutputTray
    /// </summary>
	internal class OutputTrayResource : IModularResource
	{
		public OutputTray_Type mOutputTray;
		public OutputTrayResource(OutputTray_Type outputTray) { mOutputTray = outputTray; }

		public MriInfo GetMriInfo()
		{
			return MriInfo.OutputTray;
		}
	}
}
