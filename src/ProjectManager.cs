/*
 * Switches between three world generators based on a UI dropdown. Index 0 is grid generation, 1 is
 * marching squares and 2 is recursive expansion. Each switch removes the current generator
 * component, adds the new one, and builds a world from its panel's controls. It then moves the
 * camera and shows only that generator's options panel. Awake finds all UI objects by tag and
 * builds state 0, and Update rebuilds whenever the dropdown value differs from CURRENT_STATE.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProjectManager : MonoBehaviour
{
    protected Dropdown dropdown;

    protected int CURRENT_STATE;

    WorldGenerator currentGenerator;

    GameObject spelunkyStyleOptions;
    GameObject marchingSquaresGeneratorOptions;
    GameObject recursiveExpansionGeneratorOptions;

    private void Awake() {
        // These tags must exist in the scene; the lookups run once in Awake.
        dropdown = GameObject.FindGameObjectWithTag("Dropdown").GetComponent<Dropdown>();
        spelunkyStyleOptions = GameObject.FindGameObjectWithTag("Spelunky-Style-Dropdown");
        marchingSquaresGeneratorOptions = GameObject.FindGameObjectWithTag("Marching-Squares-Dropdown");
        recursiveExpansionGeneratorOptions = GameObject.FindGameObjectWithTag("Recursive-Expansion-Dropdown");
        // Builds a default world before the first frame, so CURRENT_STATE matches the dropdown's
        // first option.
        UpdateState(0);
    }

    void Update(){
        // Only a changed selection triggers a rebuild; picking the same option does nothing.
        if(dropdown.value != CURRENT_STATE){
            UpdateState(dropdown.value);
        }
    }

    /// <summary>
    /// Shows the given option panel alone: all three panels are hidden first.
    /// </summary>
    void updateDropdown(GameObject options){
        spelunkyStyleOptions.SetActive(false);
        recursiveExpansionGeneratorOptions.SetActive(false);
        marchingSquaresGeneratorOptions.SetActive(false);
        options.SetActive(true);
    }

    /// <summary>
    /// Rebuilds the current generator with whatever values its panel controls hold now.
    /// </summary>
    public void generateNew(){
        UpdateState(CURRENT_STATE);
    }

    void UpdateState(int NEW_STATE){
        if(NEW_STATE == 0){
            if(currentGenerator != null){
                // Removes the previous generator component from this object before the new one is
                // added.
                Destroy(GetComponent<WorldGenerator>());
            }
            GridGeneration generator = gameObject.AddComponent(typeof(GridGeneration)) as GridGeneration;
            generator.LoadWorld();
            currentGenerator = generator;
            currentGenerator.positionCamera();
            updateDropdown(spelunkyStyleOptions);
        }else if(NEW_STATE == 1){
            if(currentGenerator != null){
                Destroy(GetComponent<WorldGenerator>());
            }
            MarchingSquaresGenerator generator = gameObject.AddComponent(typeof(MarchingSquaresGenerator)) as MarchingSquaresGenerator;
            // Slider order is the child order in the panel. Values go to LoadWorld by position, so
            // reordering the children changes which setting each slider feeds. The panel may still
            // be hidden, so its inactive children are read too.
            Slider[] sliders = marchingSquaresGeneratorOptions.GetComponentsInChildren<Slider>(true);
            // The first three slider values are cut to integers (4.7 becomes 4), while the fourth
            // is passed as a float. The flag comes from the first Toggle in the panel.
            generator.LoadWorld((int)sliders[0].value,(int)sliders[1].value,(int)sliders[2].value,sliders[3].value, marchingSquaresGeneratorOptions.GetComponentInChildren<Toggle>(true).isOn);
            currentGenerator = generator;
            currentGenerator.positionCamera();
            updateDropdown(marchingSquaresGeneratorOptions);
        }else if(NEW_STATE == 2){
            if(currentGenerator != null){
                Destroy(GetComponent<WorldGenerator>());
            }
            RecursiveExpansion generator = gameObject.AddComponent(typeof(RecursiveExpansion)) as RecursiveExpansion;
            Slider[] sliders = recursiveExpansionGeneratorOptions.GetComponentsInChildren<Slider>(true);
            // Recursive expansion takes the first three slider values, cut to integers.
            generator.LoadWorld((int)sliders[0].value,(int)sliders[1].value,(int)sliders[2].value);
            currentGenerator = generator;
            currentGenerator.positionCamera();
            updateDropdown(recursiveExpansionGeneratorOptions);
        }
        // Also set for values other than 0–2, which build nothing; Update then stops retrying that
        // value.
        CURRENT_STATE = NEW_STATE;
    }
}
