/*
 * Holds two slot ids and the headings that join them. Invalidate sets whichever id matches to -1,
 * the value the fields start with.
 */
namespace Elvevan.HM4.Onet
{
	public class Move
	{
		public int originId = -1;
		public int targetId = -1;
		public Direction[] directions;

		public Move(int originId, int targetId, Direction[] directions)
		{
			this.originId = originId;
			this.targetId = targetId;
			this.directions = directions;
		}

		public bool Contains(int id)
		{
			return id == originId || id == targetId;
		}

		public void Invalidate(int id)
		{
			if (originId == id)
				originId = -1;

			if (targetId == id)
				targetId = -1;
		}
	}
}
