/*
 * Wraps a System.Version together with a beta flag so update versions can be compared and printed.
 * Equals and every comparison operator look only at the Version part, so a beta build and a stable
 * build with the same number compare as equal. The flag changes only the " BETA" or " Stable"
 * suffix from ToString.
 */
using System;

namespace SolreRen.AutomaticUpdateSystems
{
	public class ExVersion
	{
		private Version gVersion;
		private bool gIsBeta;

		public ExVersion(Version Version, bool IsBeta)
		{
			gVersion = Version;
			gIsBeta = IsBeta;
		}

		public ExVersion(string Version, bool IsBeta)
		{
			gVersion = new Version(Version);
			gIsBeta = IsBeta;
		}

		public Version Version
		{
			get { return gVersion; }
		}

		public bool IsBeta
		{
			get { return gIsBeta; }
		}

		public override string ToString()
		{
			if (gIsBeta)
			{
				return gVersion.ToString() + " BETA";
			}

			return gVersion.ToString() + " Stable";
		}

		public override int GetHashCode()
		{
			throw new Exception("GetHashCode() is not added");
		}

		public override bool Equals(object obj)
		{
			ExVersion V1 = this;
			ExVersion V2 = (ExVersion)obj;

			// Version's == compares the components, not the references. Note that "1.2" and
			// "1.2.0" are not equal, because the missing build part of "1.2" is -1 rather than 0.
			if (V1.Version == V2.Version)
			{
				return true;
			}

			return false;
		}

		public static bool operator ==(ExVersion V1, ExVersion V2)
		{
			if (V1.Version == V2.Version)
			{
				return true;
			}

			return false;
		}

		public static bool operator !=(ExVersion V1, ExVersion V2)
		{
			if (V1.Version == V2.Version)
			{
				return false;
			}

			return true;
		}

		public static bool operator >(ExVersion V1, ExVersion V2)
		{
			// Ordering goes component by component, so 1.10 is greater than 1.9 because 10 > 9,
			// unlike string order.
			if (V1.Version > V2.Version)
			{
				return true;
			}

			return false;
		}

		public static bool operator >=(ExVersion V1, ExVersion V2)
		{
			if (V1.Version >= V2.Version)
			{
				return true;
			}

			return false;
		}

		public static bool operator <=(ExVersion V1, ExVersion V2)
		{
			if (V1.Version <= V2.Version)
			{
				return true;
			}

			return false;
		}

		public static bool operator <(ExVersion V1, ExVersion V2)
		{
			if (V1.Version < V2.Version)
			{
				return true;
			}

			return false;
		}
	}
}
