namespace Ixvera.Ctlrsvc.Config2
{
	/// <summary>Key of a node of the MriTrie: one part of an mri and the level (node number) of its parent.</summary>
	internal struct MriTrieKey
	{
		public string name;
		public int level;

		public static bool operator ==(MriTrieKey left, MriTrieKey right)
		{
			return left.name == right.name && left.level == right.level;
		}

		public static bool operator !=(MriTrieKey left, MriTrieKey right)
		{
			return !(left == right);
		}

		public override bool Equals(object obj)
		{
			return obj is MriTrieKey && this == (MriTrieKey)obj;
		}

		public override int GetHashCode()
		{
			return (name ?? "").GetHashCode() ^ level;
		}
	}
}
