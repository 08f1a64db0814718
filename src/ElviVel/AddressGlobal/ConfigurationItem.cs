/*
 * Holds four boolean settings that the JSON store saves and loads. Defaults set in the constructor
 * stay in place for any keys missing from a loaded file.
 */
namespace ElviVel.AddressGlobal
{
	public partial class ConfigurationItem
	{
		private bool updateLabelAutomatically;

		private bool useBusinessAddress;

		private bool useHomeAddress;

		private bool dontAskToSetLayout;

		public bool UpdateLabelAutomatically
		{
			get
			{
				return updateLabelAutomatically;
			}
			set
			{
				updateLabelAutomatically = value;
			}
		}

		public bool UseBusinessAddress
		{
			get
			{
				return useBusinessAddress;
			}
			set
			{
				useBusinessAddress = value;
			}
		}

		public bool UseHomeAddress
		{
			get
			{
				return useHomeAddress;
			}
			set
			{
				useHomeAddress = value;
			}
		}

		public bool DontAskToSetLayout
		{
			get
			{
				return dontAskToSetLayout;
			}
			set
			{
				dontAskToSetLayout = value;
			}
		}

		public ConfigurationItem()
		{
			le(this);
			// Home address and automatic updates default to on and the other two flags to off;
			// nothing here keeps the two address flags exclusive.
			this.UseHomeAddress = true;
			this.UpdateLabelAutomatically = true;
		}
	}
}
