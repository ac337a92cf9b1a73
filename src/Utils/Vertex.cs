/*
 * One interleaved vertex of 18 floats (72 bytes), matching WorldData.VertexStructPropertyCount and
 * SizeOfVertex; field order sets the memory layout, so reordering fields moves every attribute
 * offset.
 */
namespace com.prilador.zentunnellite.Utils
{
	public struct Vertex {
		public float PosX;
		public float PosY;
		public float PosZ;
		public float NormalX;
		public float NormalY;
		public float NormalZ;
		public float ColorU;
		public float ColorV;
		public float NormalU;
		public float NormalV;
		public float TangentX;
		public float TangentY;
		public float TangentZ;
		public float BitangentX;
		public float BitangentY;
		public float BitangentZ;
		public float SpriteSheetId;
		public float ProgramAlterationFlag;
	};
}
