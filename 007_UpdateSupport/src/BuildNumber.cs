namespace UpdateSupport
{
	/// <summary>
	/// The program's build number, as the update service gets it
	/// </summary>
	public class BuildNumber
	{
		private string m_build;

		public BuildNumber(string build)
		{
			m_build = build;
		}

		public static explicit operator BuildNumber(string build)
		{
			return build == null ? null : new BuildNumber(build);
		}

		override public string ToString()
		{
			return m_build;
		}
	}
}
