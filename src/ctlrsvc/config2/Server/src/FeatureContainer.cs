/*
 * Tracks the software-option features found in the persisted resource tree under
 * RES_LIST_SOFTWARE_OPTIONS, keyed by option type and feature name, and lets callers remove them
 * and add them back. The Features constructor locates the list resource, and Load then fills the
 * enabled dictionary; until Load runs, every query sees no features. DisableLicense removes a
 * feature resource from its parent and moves its container into the disabled dictionary.
 * RestoreLicense builds a fresh resource from the saved one's license id and name, attaches it
 * under the same parent and moves the entry back. The two dictionaries are the only in-memory
 * state, and every method shares them.
 */
using System.Collections.Generic;
using System.Linq;
using Ixvera.IFace.Persisti;
using Ixvera.Proglibs.Dus;
using Ixvera.ctlrsvc.Persist.Core;
using Ixvera.ctlrsvc.Persist.Types;

namespace Ixvera.Ctlrsvc.Config2
{
    /// <summary>
    /// Pairs a feature resource with the resource it sits under, so the feature can later be
    /// removed from that parent or re-added to it.
    /// </summary>
    internal class FeatureContainer
    {
        private readonly IResource mParent;
        private readonly IResource mFeature;
        public IResource Parent { get { return mParent; } }
        public IResource Feature { get { return mFeature; } }

        public FeatureContainer(IResource parent, IResource feature)
        {
            mParent = parent;
            mFeature = feature;
        }

        /// <summary>
        /// The enum is formatted with its ToString, so member Foo and feature "Bar" give "Foo.Bar";
        /// an undefined numeric value formats as its number.
        /// </summary>
        public static string GenerateKey(RemOptionTypeEnum optionType, string featureName)
        {
            return optionType + "." + featureName;
        }
    }

    internal class Features
    {
        private readonly IResource mResListSoftwareOptions;
        private readonly IServerSession mServerSession;

        /// <summary>
        /// Holds the features currently present in the tree; every lookup method expects keys in
        /// the GenerateKey form.
        /// </summary>
        private readonly IDictionary<string, FeatureContainer> mEnabledFeatures =
            new Dictionary<string, FeatureContainer>();

        /// <summary>
        /// Holds removed features together with their detached resource, whose attributes
        /// RestoreLicense copies.
        /// </summary>
        private readonly IDictionary<string, FeatureContainer> mDisabledFeatures =
            new Dictionary<string, FeatureContainer>();

        public Features(IServerSession serverSession)
        {
            Dus.Assert(serverSession != null, "Server session is not initialized");

            mServerSession = serverSession;
            bool found;

            // Asserts rather than returns if the path is missing, so a Features object is only
            // usable once the settings tree exists.
            mResListSoftwareOptions = mServerSession.GetResourceByPath(
                                        "RES_CTLRSVC_SETTINGS"
                                        + "/RES_SOFTWARE_OPTIONS"
                                        + "/RES_LIST_SOFTWARE_OPTIONS",
                                        out found);
            Dus.Assert(found, "RES_LIST_SOFTWARE_OPTIONS not found");
        }

        public void Load()
        {
            foreach (IResource resOption in mResListSoftwareOptions.GetAllChildResources())
            {
                var optionType =
                    (RemOptionTypeEnum)resOption.GetIntAttribute(
                                          (int)CtlrSvcResourceAttributeType.
                                          RESATT_TYPE);

                // The stored parent is this enabled-features child resource, not the option
                // resource itself.
                IResource features =
                    resOption.GetChildResource(
                        (int)CtlrSvcResourceType.
                        RESTYP_CTLRSVC_ENABLED_SW_OPT_FEATURES);

                foreach (IResource feature in features.GetAllChildResources())
                {
                    string name =
                        feature.GetStringAttribute(
                            (int)CtlrSvcResourceAttributeType.RESATT_NAME);

                    // Dictionary.Add throws on a duplicate key, so calling Load a second time, or
                    // having two features with the same name under one option type, raises an
                    // exception.
                    mEnabledFeatures.Add(
                        FeatureContainer.GenerateKey(optionType, name),
                        new FeatureContainer(features, feature));
                }
            }
            mEnabledFeatures.Keys.ToList()
                            .ForEach(s =>
                            Dus.Trace2(string.Format("Loaded feature:{0}", s)));
        }

        internal List<string> GetFeatures()
        {
            return mEnabledFeatures.Keys.ToList();
        }

        internal bool IsFeatureLicensed(string featureName)
        {
            // The argument must be the full "type.name" key, since a bare feature name never
            // matches.
            return mEnabledFeatures.ContainsKey(featureName);
        }

        internal bool DisableLicense(string fullyQualifiedFeature)
        {
            bool result = false;
            FeatureContainer container;
            if (mEnabledFeatures.TryGetValue(fullyQualifiedFeature, out container))
            {
                // The dictionaries change only if the tree removal succeeds; otherwise the feature
                // stays enabled and false is returned.
                result = container.Parent.RemoveChildResource(container.Feature);
                if (result)
                {
                    mEnabledFeatures.Remove(fullyQualifiedFeature);
                    mDisabledFeatures.Add(fullyQualifiedFeature, container);
                }
            }

            Dus.Trace2(string.Format("Disabled feature:{0} {1}", fullyQualifiedFeature, result));
            return result;
        }

        internal bool RestoreLicense(string fullyQualifiedFeature)
        {
            bool result = false;
            FeatureContainer container;
            if (mDisabledFeatures.TryGetValue(fullyQualifiedFeature, out container))
            {
                // A new resource is built rather than the removed one being re-added, and it
                // carries only the license id and name.
                IResource newResource = CopyFrom(container.Feature);

                //create child resource for copied resource
                Dus.Assert(container.Parent.AddChildResource(newResource),
                           "Couldn't add deep copy of feature");

                //save it to the dictionary of active features
                mDisabledFeatures.Remove(fullyQualifiedFeature);
                // Wrapping the new resource means a later DisableLicense removes the object that
                // is actually in the tree.
                mEnabledFeatures.Add(fullyQualifiedFeature,
                                     new FeatureContainer(container.Parent, newResource));

                result = true;
            }

            Dus.Trace2(string.Format("Enabled feature:{0} {1}", fullyQualifiedFeature, result));
            return result;
        }

        private IResource CopyFrom(IResource deletedFeature)
        {
            bool found;

            IResource newResource = mServerSession.CreateResource(
                                        (int)CtlrSvcResourceType.RESTYP_CTLRSVC_SOFTWARE_OPTION_FEATURE,
                                              PersistProperties.CreateDefaultResourceProperties(false, false),
                                              out found);
            Dus.Assert(found, "Could not create resource");
            // The license id is read as an int and stored as its decimal string in the new
            // attribute.
            Dus.Assert(
                newResource.CreateAttribute(
                    new AttributeItem()
                    {
                        Id = (int)CtlrSvcResourceAttributeType.RESATT_LICENSE_ID,
                        Properties = 
                        PersistProperties.CreateDefaultAttributeProperties(AccessType.ACC_CONFIG_WRITE, BackupType.BKA_NORMAL, false, false),
                        Value = deletedFeature.GetIntAttribute((int)CtlrSvcResourceAttributeType.RESATT_LICENSE_ID).ToString()
                    }),
                        "Unable to create attribute feature id");

            Dus.Assert(
                newResource.CreateAttribute(new AttributeItem()
                {
                    Id = (int)CtlrSvcResourceAttributeType.RESATT_NAME,
                    Properties =
                    PersistProperties.CreateDefaultAttributeProperties(AccessType.ACC_CONFIG_WRITE, BackupType.BKA_NORMAL, false, false),
                    Value = deletedFeature.GetStringAttribute((int)CtlrSvcResourceAttributeType.RESATT_NAME)
                }),
                            "Unable to create attribute feature name");
            // The caller must attach the returned resource; CopyFrom only creates it and sets its
            // two attributes.
            return newResource;
        }
    }
}
