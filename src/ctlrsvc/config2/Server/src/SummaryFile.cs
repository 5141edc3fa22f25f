namespace Ixvera.Ctlrsvc.Config2
{
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public partial class SummaryFile
    {
        private string formatVersionField;

        private SummaryFileContainerType containerTypeField;

        private string machineSNField;

        private string fingerprintField;

        private string licenseNumberField;

        private SummaryFileOwner ownerField;

        public string FormatVersion
        {
            get { return this.formatVersionField; }
            set { this.formatVersionField = value; }
        }

        public SummaryFileContainerType ContainerType
        {
            get { return this.containerTypeField; }
            set { this.containerTypeField = value; }
        }

        public string MachineSN
        {
            get { return this.machineSNField; }
            set { this.machineSNField = value; }
        }

        public string Fingerprint
        {
            get { return this.fingerprintField; }
            set { this.fingerprintField = value; }
        }

        public string LicenseNumber
        {
            get { return this.licenseNumberField; }
            set { this.licenseNumberField = value; }
        }

        public SummaryFileOwner Owner
        {
            get { return this.ownerField; }
            set { this.ownerField = value; }
        }
    }

    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SummaryFileOwner
    {
        private string nameField;

        private string emailAddressField;

        public string Name
        {
            get { return this.nameField; }
            set { this.nameField = value; }
        }

        public string EmailAddress
        {
            get { return this.emailAddressField; }
            set { this.emailAddressField = value; }
        }
    }
}
