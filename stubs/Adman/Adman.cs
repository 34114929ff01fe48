// Stand-in for the Adman SDK's data types that src/Adman names (not the real SDK; see README).
// Only the types are needed: nothing in the game calls their members.

namespace Adman
{
	public class AdmanData { }

	public class AdmanId { }

	public class UserId { }
}
