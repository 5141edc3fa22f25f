/*
 * Builds InputTrayMediaCapabilityAdapter objects from a media-capability record, one per listed
 * surface. CreateMediaCapabilities splits the space-separated surface list and passes each token,
 * together with the same record, to the private constructor. The constructor parses the numeric
 * limits, flags and feed direction. Missing optional size limits become open bounds,
 * Int32.MaxValue for maxima and -1 for minima, and missing flags become false, so consumers can
 * compare against them without checking for null.
 */
namespace Ixvera.Ctlrsvc.Config2
{
    using System;
    using System.Collections.Generic;

    using Ixvera.IFace.Systemconfig;

    /// <summary>
    /// Class that adapts a MediaCapability_Type from SysML to a InputTrayMediaCapability.
    /// </summary>
    /// <remarks>
    /// It implements InputTrayMediaCapability and uses SysML to retrieve the MediaCapability_Type values.
    /// </remarks>
    internal class InputTrayMediaCapabilityAdapter : Ixvera.IFace.Systemconfig.InputTrayMediaCapability
    {
        /// <summary>
        /// For surface "plain coated" this returns two adapters that differ only in Surface. A null
        /// surface gives one adapter with a null Surface, while a non-null string that is empty or
        /// only spaces gives an empty list.
        /// </summary>
        public static List<Ixvera.IFace.Systemconfig.InputTrayMediaCapability> CreateMediaCapabilities(MediaCapability_Type mediacapability)
        {
            List<Ixvera.IFace.Systemconfig.InputTrayMediaCapability> inputTrayMediaCapability = new List<Ixvera.IFace.Systemconfig.InputTrayMediaCapability>();

            // Supported media types (surfaces) are optional
            if (mediacapability.surface != null)
            {
                var surfaces = mediacapability.surface.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (String surface in surfaces)
                {
                    inputTrayMediaCapability.Add(new InputTrayMediaCapabilityAdapter(mediacapability, surface));
                }
            }
            else
            {
                inputTrayMediaCapability.Add(new InputTrayMediaCapabilityAdapter(mediacapability, null));
            }

            return inputTrayMediaCapability;
        }

        private InputTrayMediaCapabilityAdapter(MediaCapability_Type mediaCapability, String surface)
        {
            this.Surface = surface;
            // maxWeight and minWeight are parsed without a null check, so Int32.Parse throws if
            // either is missing or not an integer, and the exception ends the whole
            // CreateMediaCapabilities call.
            this.MaxWeight = Int32.Parse(mediaCapability.maxWeight);
            this.MinWeight = Int32.Parse(mediaCapability.minWeight);

            if (mediaCapability.maxHeight != null)
            {
                this.MaxHeight = Int32.Parse(mediaCapability.maxHeight);
            }
            else
            {
                // An absent maximum becomes Int32.MaxValue and an absent minimum becomes -1, so
                // any real size falls inside an unspecified range.
                this.MaxHeight = Int32.MaxValue;
            }

            if (mediaCapability.minHeight != null)
            {
                this.MinHeight = Int32.Parse(mediaCapability.minHeight);
            }
            else
            {
                this.MinHeight = -1;
            }

            if (mediaCapability.maxWidth != null)
            {
                this.MaxWidth = Int32.Parse(mediaCapability.maxWidth);
            }
            else
            {
                this.MaxWidth = Int32.MaxValue;
            }

            if (mediaCapability.minWidth != null)
            {
                this.MinWidth = Int32.Parse(mediaCapability.minWidth);
            }
            else
            {
                this.MinWidth = -1;
            }

            this.Shape = mediaCapability.shape;

            if (mediaCapability.isPrepunched != null)
            {
                // Only "true" in any letter case sets the flag. Other text, such as "yes" or "1",
                // gives false, the same result as a missing attribute; the two flags below follow
                // the same rule.
                this.IsPrepunched = mediaCapability.isPrepunched.Equals("true", StringComparison.OrdinalIgnoreCase);
            }
            else
            {
                this.IsPrepunched = false;
            }

            if (mediaCapability.isTab != null)
            {
                this.IsTab = mediaCapability.isTab.Equals("true", StringComparison.OrdinalIgnoreCase);
            }
            else
            {
                this.IsTab = false;
            }

            if (mediaCapability.isExpandedCapability != null)
            {
                this.IsExpandedMediaCapability = mediaCapability.isExpandedCapability.Equals("true", StringComparison.OrdinalIgnoreCase);
            }
            else
            {
                this.IsExpandedMediaCapability = false;
            }

            if (mediaCapability.feedDirection != null)
            {
                // Matching ignores case, so "sef" maps to SEF. A non-null value other than SEF or
                // LEF is not assigned by this constructor; only a missing attribute sets
                // Undefined.
                if (String.Equals(mediaCapability.feedDirection, "SEF", StringComparison.OrdinalIgnoreCase))
                {
                    this.FeedDirection = MediaFeedDirection.SEF;
                }
                else if (String.Equals(mediaCapability.feedDirection, "LEF", StringComparison.OrdinalIgnoreCase))
                {
                    this.FeedDirection = MediaFeedDirection.LEF;
                }
            }
            else
            {
                this.FeedDirection = MediaFeedDirection.Undefined;
            }
        }
    }
}
