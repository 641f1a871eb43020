/*
 * Maps a surface tag to the impact particle prefab assigned for it; Awake stores the component in
 * the static Instance so other code can reach it without a reference.
 */
using UnityEngine;

public class TPSA_HitParticle : MonoBehaviour
{
    public static TPSA_HitParticle Instance;
    public GameObject MetalParticle;
    public GameObject BodyParticle;
    public GameObject WaterParticle;
    public GameObject ConcreteParticle;
    public GameObject BoxParticle;
    public GameObject WoodParticle;



    void Awake()
    {
        Instance = this;
    }

    public GameObject SelectHitParticle(string HitTag)
    {
        GameObject obj = null;
        // Body and Enemy share BodyParticle, Box and Carpet share BoxParticle, and Water and Wet
        // share WaterParticle; an unlisted tag or an unassigned prefab returns null.
        switch (HitTag)
        {
            case "Concrete":
                obj = ConcreteParticle;
                break;
            case "Body":
                obj = BodyParticle;
                break;
            case "Enemy":
                obj = BodyParticle;
                break;
            case "Water":
                obj = WaterParticle;
                break;
            case "Box":
                obj = BoxParticle;
                break;
            case "Carpet":
                obj = BoxParticle;
                break;
            case "Metal":
                obj = MetalParticle;
                break;
            case "Wet":
                obj =  WaterParticle;
                break;
            case "Wood":
                obj = WoodParticle;
                break;

        }

        return obj;
    }
}
