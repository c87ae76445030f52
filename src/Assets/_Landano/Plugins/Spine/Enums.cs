/*
 * Names the Spine attachment kinds and the blend modes a slot can use.
 */
namespace Spine {
	public enum AttachmentType {
		region, boundingbox, mesh, skinnedmesh
	}

	public enum BlendMode {
		normal, additive, multiply, screen
	}
}
