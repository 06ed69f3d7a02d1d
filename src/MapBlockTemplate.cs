/*
 * Holds the size and placement settings a MapBlock reads when it is created, placed and grown. The
 * main constructor fills in defaults and gives a BorderHidden border type to each side that has
 * deeps; the other two constructors only build the per-side arrays. DeepCopy and Clone give
 * independent copies, while the static setters assign one value or one shared array to every
 * template in a set.
 */
using UnityEngine;

public class MapBlockTemplate {
    // data for the template box
    public MapBlockMaterial material;
    public bool isGate;
    public bool isButtonBlock;
    public bool isShrineBlock;
    public int width;
    public int length;

    // data for the map placing behaviour
    public bool isOccupied = true;
    public bool connectOnOppositeFace;
    public int maxChilds;
    public float[] connectorChances;
    public int connectSize;
    public int padding;
    public bool outlineDeeps = true;

    // these are exact counts for pushing out the box of this block. meaning each of this will be pushed by the given numbers
    public MapCellType[] borderTypes;
    /// <summary>
    /// Per-side arrays use index 0 toward smaller y, 1 toward larger x, 2 toward larger y and 3
    /// toward smaller x, as MapBlock reads them.
    /// </summary>
    public int[] expandingReserved;
    public int[] expandingDeeps;

    public float heightThreshold;

    public MapBlockTemplate(int width, int length) : this(width, length, new int[4], new int[4]) {
    }

    public MapBlockTemplate(int width, int length, int r, int d = 0) : this(width, length, new int[] { r, r, r, r }, new int[] { d, d, d, d }) {
    }

    /// <summary>
    /// Stored width and length are one more than the arguments, so (4, 6) gives 5 by 7, which a
    /// MapBlock wraps in 7 by 9 bounds. The two arrays are kept by reference.
    /// </summary>
    public MapBlockTemplate(int width, int length, int[] expandingReserved, int[] expandingDeeps) {
        this.width = width + 1;
        this.length = length + 1;
        maxChilds = 3;
        connectorChances = new float[] { 1, 1, 1, 1 };
        connectSize = 0;
        padding = 2;
        borderTypes = new MapCellType[]{
            MapCellType.BorderVisible, MapCellType.BorderVisible, MapCellType.BorderVisible, MapCellType.BorderVisible
        };
        // A side with deeps gets a BorderHidden border, which gives ExpandDeepsOnMap hidden cells
        // to grow from on that side.
        for (int i = 0; i < expandingDeeps.Length; i++) {
            if (expandingDeeps[i] > 0) {
                borderTypes[i] = MapCellType.BorderHidden;
            }
        }
        outlineDeeps = true;
        this.expandingReserved = expandingReserved;
        this.expandingDeeps = expandingDeeps;
        material = MapBlockMaterial.Natural;
    }

    public MapBlockTemplate DeepCopy() {
        // MemberwiseClone shares array references, so each array is cloned, letting the copy be
        // edited without changing this template.
        MapBlockTemplate o = (MapBlockTemplate)this.MemberwiseClone();

        o.connectorChances = (float[])connectorChances.Clone();
        o.borderTypes = (MapCellType[])borderTypes.Clone();
        o.expandingReserved = (int[])expandingReserved.Clone();
        o.expandingDeeps = (int[])expandingDeeps.Clone();
        return o;
    }

    public static MapBlockTemplate[] Clone(MapBlockTemplate[] templates) {
        MapBlockTemplate[] clone = new MapBlockTemplate[templates.Length];
        for (int i = 0; i < templates.Length; i++) {
            clone[i] = templates[i].DeepCopy();
        }
        return clone;
    }

    /// <summary>
    /// Every template gets the same array instance, so a later change to one element shows in all
    /// of them until they are deep-copied.
    /// </summary>
    public static void SetConnectorChances(float[] chances, MapBlockTemplate[] templates) {
        for (int i = 0; i < templates.Length; i++) {
            templates[i].connectorChances = chances;
        }
    }

    public static void SetConnectSize(int size, MapBlockTemplate[] templates) {
        for (int i = 0; i < templates.Length; i++) {
            templates[i].connectSize = size;
        }
    }

    /// <summary>
    /// Replaces the border types on all templates, including the BorderHidden sides set by the
    /// constructor.
    /// </summary>
    public static void SetBorderTypes(MapCellType[] types, MapBlockTemplate[] templates) {
        for (int i = 0; i < templates.Length; i++) {
            templates[i].borderTypes = types;
        }
    }

    public static void SetExpandingReserved(int[] expandBy, MapBlockTemplate[] templates) {
        for (int i = 0; i < templates.Length; i++) {
            templates[i].expandingReserved = expandBy;
        }
    }

    public static void SetExpandingDeeps(int[] expandBy, MapBlockTemplate[] templates) {
        for (int i = 0; i < templates.Length; i++) {
            templates[i].expandingDeeps = expandBy;
        }
    }

    public static void SetOutlineDeeps(bool outlineDeeps, MapBlockTemplate[] templates) {
        for (int i = 0; i < templates.Length; i++) {
            templates[i].outlineDeeps = outlineDeeps;
        }
    }

}
