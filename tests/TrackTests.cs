/*
 * Plays the track scene and checks a chain of five links between bodyA and bodyB, along with how
 * the track's meshes are merged. ChainController snaps either end free and coils links in or out
 * at the B end. Chain's own coilASpeed winds in the A end. Pulling a link far enough breaks
 * joints. A last test checks that meshes are merged per material with shadows off.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;

public class TrackTests
{
    [Fact]
    public void TheChainSnapsAndCoilsThroughItsController()
    {
        Game.Play();
        Chain chain = Object.FindObjectOfType<Chain>();
        // Link widths alternate 1 and 0.5.
        Assert.Equal(new[] { 1, 0.5f, 1, 0.5f, 1 }, chain.links.Select(l => l.width));
        ChainController controller = new ChainController(chain);
        // A second snapOffA is harmless, and link 0's first hinge stays disabled.
        controller.snapOffA();
        controller.snapOffA();
        Assert.False(chain.links[0].hingleJoint_1.enabled);
        Assert.True(chain.links[4].hingle2_IsExistActiveAndConnectedTo(chain.bodyB));
        // At 0.5 per second, the last link's scaled width reaches 0.5 after 1 s. By 2.1 s it is
        // removed, and link 3 (width 0.5) holds bodyB.
        controller.coilBSpeed = 0.5f;
        Game.Run("wait 1");
        Assert.Equal(0.5f, chain.links[4].widthScaled, 1);
        Game.Run("wait 1.1");
        Assert.Equal(4, chain.links.Count);
        Assert.True(chain.links[3].hingle2_IsExistActiveAndConnectedTo(chain.bodyB));
        Assert.Equal(0.5f, chain.links[3].width);
        // A negative speed coils out. After 0.5 s link 3 is still at its full 0.5.
        controller.coilBSpeed = -0.5f;
        Game.Run("wait 0.5");
        Assert.Equal(0.5f, chain.links[3].widthScaled, 3);
        controller.snapOffB();
        Assert.False(chain.links[3].hingleJoint_2.enabled);
    }

    [Fact]
    public void WindingInTheAEndPassesTheHoldToTheNextLink()
    {
        Game.Play();
        // At speed 2, the first link is gone within 0.6 s and the new first link holds bodyA.
        Game.Run("call Chain set_coilASpeed 2", "wait 0.6");
        Chain chain = Object.FindObjectOfType<Chain>();
        Assert.Equal(4, chain.links.Count);
        Assert.True(chain.links[0].hingle1_IsActiveAndConnectedTo(chain.bodyA));
    }

    [Fact]
    public void AJointPulledPastTheBreakDistanceBreaks()
    {
        Game.Play();
        Chain chain = Object.FindObjectOfType<Chain>();
        // Moving LinkB(Clone) by 30, 30 breaks the first hinges of links 1 and 2 but not link 3.
        Game.Run("move 30 30 LinkB(Clone)", "wait 0.02");
        Assert.False(chain.links[1].hingleJoint_1.enabled);
        Assert.False(chain.links[2].hingleJoint_1.enabled);
        Assert.True(chain.links[3].hingleJoint_1.enabled);
    }

    [Fact]
    public void TrackMeshesAreCombinedPerMaterialWithoutShadows()
    {
        Game.Play();
        Transform track = Game.Find("Track").transform;
        // Each material gets one child named "Combined mesh", so two children mean two materials.
        MeshFilter[] combined = track.GetComponentsInChildren<MeshFilter>().Where(f => f.name == "Combined mesh").ToArray();
        Assert.Equal(2, combined.Length);
        Mesh steel = combined.First(f => f.GetComponent<MeshRenderer>().sharedMaterial.name == "Steel").sharedMesh;
        // The steel mesh merges two quads. The second quad's indices are offset by 4, and vertex 6
        // lies at (5, 0.2).
        Assert.Equal(8, steel.vertices.Length);
        Assert.Equal(new Vector3(5, 0.2f), steel.vertices[6]);
        Assert.Equal(new[] { 0, 1, 2, 0, 2, 3, 4, 5, 6, 4, 6, 7 }, steel.triangles);
        // Rail1 loses its renderer after merging, while Signal keeps its two-material renderer.
        Assert.Null(Game.Find("Rail1").GetComponent<MeshRenderer>());
        Assert.Equal(2, Game.Find("Signal").GetComponent<MeshRenderer>().sharedMaterials.Length);
        Assert.All(track.GetComponentsInChildren<MeshRenderer>(), r => Assert.Equal(ShadowCastingMode.Off, r.shadowCastingMode));
    }
}
