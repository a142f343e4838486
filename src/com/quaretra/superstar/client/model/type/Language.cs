/*
 * Enumerates three locale codes, each given an explicit value from zero to two.
 */
namespace com.quaretra.superstar.client.model.type
{
	public enum Language
	{
		koKR = 0,
		enUS = 1,
		zhCN = 2
	}
}
