/*
 * Writes this SummaryFile to a file as XML via XmlSerializer, returning true on success; an
 * exception during serialization is traced through Dus.Trace2 and yields false.
 */
namespace Ixvera.Ctlrsvc.Config2
{
	using System;
	using Ixvera.Proglibs.Dus;
	
    public partial class SummaryFile
    {
        public bool Serialize(string filename)
        {
			
			var serializer = new System.Xml.Serialization.XmlSerializer(typeof(SummaryFile));
			using (System.IO.TextWriter writer = new System.IO.StreamWriter(filename))
			{
				try
				{
					serializer.Serialize(writer, this);
				}
				catch (Exception e)
				{
					Dus.Trace2(string.Format("Failed to serialize! ({0}) ", e));
					return false;
				}
			}
			return true;
		}
    }
}
