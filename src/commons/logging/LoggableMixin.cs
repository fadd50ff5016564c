/*
 * Base class giving its subclasses a logger from LoggerManager for their concrete type, so the
 * entries' category is the subclass's name.
 */
namespace commons.logging
{
	public abstract class LoggableMixin
	{
		protected readonly Logger logger;

		protected LoggableMixin()
		{
			logger = LoggerManager.GetLogger(GetType());
		}
	}
}
