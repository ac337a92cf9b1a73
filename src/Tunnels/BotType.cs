/*
 * Chooses the Bot subclass GetNextBotBatch builds; Three is the fallback.
 */
namespace com.prilador.zentunnellite.Tunnels {
	public enum BotType {
		One,
		Two,
		Three
	};
}
