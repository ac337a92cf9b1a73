/*
 * Contract for one tunnel section: its current size, centre and depth position, its wall vertices,
 * bots and doors, and its place in a parent/child tree. Build takes no arguments, and the ship's
 * position arrives through ShipMoved.
 */
using System.Collections.Generic;
using OpenTK;
using com.prilador.zentunnellite.Utils;

namespace com.prilador.zentunnellite.Tunnels
{
	public delegate void SpaceEnteredHandler ();
	public interface ITunnelSection
    {
        float Height { get; }
		float Width { get; }
		float CenterX { get; }
		float CenterZ { get; }
		float PosY { get; }
		List<Vertex> WallVerts { get; }
		List<Bot> Bots { get; }
		List<Door> Doors { get; }
		ITunnelSection Parent { get; }
		List<ITunnelSection> Children { get; }
		void Build();
 		void ShipMoved(Vector3 pos);
		//notify parent that space is ready to be built
		event SpaceEnteredHandler SpaceEntered;
    }
}
