/*
 * Makes the map wrap horizontally. On Start, an object lying within BorderToSwichProvinces of the
 * east or west world border clones itself and places the clone one world width toward the other
 * side. The clone carries this component too, so the fixed OBJECT_COPY_NAME it receives is what
 * stops it cloning again.
 */
using UnityEngine;

public class CopyObjectNearMapEdges : MonoBehaviour {

    public const string OBJECT_COPY_NAME = "ObjectCopy";

    public bool IsCopyProvince
    {
        get { return (string.Compare(name, OBJECT_COPY_NAME) == 0); }
    }

    void Start()
    {
        if (!IsCopyProvince)
        {
            WorldBorders.ProvinceBorderType providceBorderNeartStatus = CheckIfProvinceIsOnBorderOfWorld();

            if (providceBorderNeartStatus != WorldBorders.ProvinceBorderType.Central)
            {
                CreateCopy( providceBorderNeartStatus );
            }
        }
    }

    void CreateCopy( WorldBorders.ProvinceBorderType borderSide )
    {
        WorldBorders worldBorders = WorldBorders.Instance;

        Vector3 translateValue = Vector3.up;

        // East-side objects shift left by WorldWidth and west-side ones shift right.
        if( borderSide == WorldBorders.ProvinceBorderType.EastBorder )
            translateValue = - Vector3.right * worldBorders.WorldWidth;
                else if(  borderSide == WorldBorders.ProvinceBorderType.WestBorder )
                     translateValue = Vector3.right * worldBorders.WorldWidth;

        GameObject obj = (GameObject)Instantiate( gameObject );
        obj.gameObject.name = OBJECT_COPY_NAME;
        obj.transform.parent = transform.parent.transform;
        obj.transform.position = transform.position + translateValue;
        obj.transform.rotation = transform.rotation;
        obj.transform.localScale = transform.localScale;
    }

    WorldBorders.ProvinceBorderType CheckIfProvinceIsOnBorderOfWorld()
    {
        WorldBorders worldBorders = WorldBorders.Instance;

        // With the east border at x = 100 and a margin of 10, any x above 90 counts as east. East
        // is tested first, so it wins if both zones overlap.
        if( transform.position.x > worldBorders.EastWorldBorder.position.x - worldBorders.BorderToSwichProvinces )
            return WorldBorders.ProvinceBorderType.EastBorder;

        else if( transform.position.x < worldBorders.WestWorldBorder.position.x + worldBorders.BorderToSwichProvinces )
              return WorldBorders.ProvinceBorderType.WestBorder;

        return WorldBorders.ProvinceBorderType.Central;
    }
}
