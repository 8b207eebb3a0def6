using UnityEngine;

public class enemyColorManager : MonoBehaviour
{
    [System.Serializable]
    public class materialPalette //group
    {
        public string name; //currently not doing anything
        public palettes[] palette; //the important stuff
        public int testId = -1; //for testing the different groups (auto-generated only)
    }

    [System.Serializable]
    public class palettes
    {
        public Material targetMaterial; //what you want to change the color of
        [Header ("Color length must match for each animal")]
        public Color[] colors; //list of colors this material should be if it gets that ID (auto-generated only)
    }


    public materialPalette[] materialPalettes; //stores all groups that this enemy requires

    public void setupColors()
    {
        //Pick a single identity for this enemy instance (uniform)
        for (int i = 0; i < materialPalettes.Length;i++)
        {
            //pick a color based on the number of items inside this arrays color array, i dont need to worry about it
            int cId = UnityEngine.Random.Range(0, materialPalettes[i].palette[0].colors.Length);
            //loop through each item in the palette and assign the selected color id
            for (int j = 0; j < materialPalettes[i].palette.Length;j++)
            {
                //set the color
                materialPalettes[i].palette[j].targetMaterial.color = materialPalettes[i].palette[j].colors[cId];
            }
        }
    }
}
