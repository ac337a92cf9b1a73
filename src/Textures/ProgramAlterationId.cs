/*
 * Values written into each vertex's ProgramAlterationFlag field; None is the default.
 */
namespace com.prilador.zentunnellite.Textures
{
	public enum ProgramAlterationId {
		None,
		IgnoreLight,
	};
}
