/*
 * Something that UpdatableService (or its owner) updates once per frame.
 */
namespace commons.services
{
	public interface Updatable
	{
		void Update();
	}
}
