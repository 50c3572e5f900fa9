/*
 * Test harness for tree growth animations. Start hides every TreeObject already in the hierarchy
 * and counts how many consecutively numbered tree prefabs exist in Resources. OnGUI drives the
 * rest: its buttons create a tree, advance PlayerDataManager's tree depth and start PlayTreeGrow,
 * which plays the grow step and, from depth 2 on, spawns a fruit effect. CurrentTreeObject is the
 * single tree shared by the GUI handlers and coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using dorteria;

public class TestGrowAnimationSceneGretelsTree : MonoBehaviour
{
    #region Test // Button Click

    public GameObject[] PrefabButtonFruits = new GameObject[] { null, null, null };

    #endregion

    #region Obj Variable

    [HideInInspector]
    public TreeObject CurrentTreeObject = null;
    public Transform MainPanelTransform = null;
    /// <summary>
    /// Fruit effects indexed by depth minus 2, clamped to the last entry.
    /// </summary>
    public GameObject[] EffectPrefabFruitsProduce = new GameObject[] { null, null, null };

    #endregion

    #region Data Variable

    private int MaxTree = 1;
    /// <summary>
    /// Records each opened fruit reward with the depth it was opened at.
    /// </summary>
    private readonly List<TreeFruitReward> OpenedTreeFruitsRewards = new List<TreeFruitReward>();

    #endregion

    void Start()
    {
        foreach (TreeObject t in gameObject.GetComponentsInChildren<TreeObject>())
        {
            t.gameObject.SetActive(false);
        }

        MaxTree = 0;
        GameObject treePrefab = null;

        // Probes Tree_1, Tree_2 and so on until a load fails, so MaxTree counts only consecutive
        // prefabs; with Tree_1, Tree_2 and Tree_4 present it ends at 2.
        do
        {
            treePrefab = Resources.Load("UI/GretelsTree/Tree/Tree_" + (MaxTree + 1)) as GameObject;
            if (treePrefab != null)
            {
                MaxTree++;
            }
        }
        while (treePrefab != null);
    }

    void Update()
    {

    }

    void LoadTree(int treeCode)
    {
        // Sets the player's tree data to this tree code with value 0 before loading the object.
        MonoSingleton<PlayerDataManager>.Instance.SetGretelsTreeStatus(treeCode, 0);

        // Keeps an existing object of the same code and destroys one of a different code.
        if(CurrentTreeObject && CurrentTreeObject.TreeCode != treeCode)
        {
            Destroy(CurrentTreeObject.gameObject);
            CurrentTreeObject = null;
        }

        if (!CurrentTreeObject)
        {
            GameObject treeObj = Resources.Load("UI/GretelsTree/Tree/Tree_" + treeCode) as GameObject;
            if (treeObj != null)
            {
                treeObj = Instantiate<GameObject>(treeObj);

                treeObj.gameObject.SetActive(true);
                // Passing false keeps the prefab's local transform values under the panel.
                treeObj.gameObject.transform.SetParent(MainPanelTransform, false);
                treeObj.transform.localPosition = Vector3.zero;

                CurrentTreeObject = treeObj.GetComponent<TreeObject>();
            }
        }
    }

    void OnGUI()
    {
        GUILayout.BeginVertical();

            if (GUILayout.Button("Grow", GUILayout.Width(200), GUILayout.Height(30)))
            {
                // At the final grow step the button resets the tree data and discards the object
                // instead of growing further.
                if (CurrentTreeObject && MonoSingleton<PlayerDataManager>.Instance.CurrentTreeDepth == CurrentTreeObject.MaxGrowStep)
                {
                    MonoSingleton<PlayerDataManager>.Instance.ResetGretelsTree();

                    if (CurrentTreeObject) CurrentTreeObject.DiscardTree();

                    CurrentTreeObject = null;

                }
                else if(CurrentTreeObject)
                {
                    MonoSingleton<PlayerDataManager>.Instance.GrowGretelsTree();
                    StartCoroutine(PlayTreeGrow());
                }


            }

            // One create button per prefab counted in Start.
            for (int i = 1; i <= MaxTree; i++)
            {
                if (GUILayout.Button("Create Tree - " + i , GUILayout.Width(100), GUILayout.Height(20)))
                {
                    // Destroys the current tree first so LoadTree always builds a fresh one, even
                    // for the same code.
                    if (CurrentTreeObject)
                    {
                        Destroy(CurrentTreeObject.gameObject);
                        CurrentTreeObject = null;
                    }

                    LoadTree(i);

                    // A newly created tree receives its first grow step at once.
                    MonoSingleton<PlayerDataManager>.Instance.GrowGretelsTree();
                    StartCoroutine(PlayTreeGrow());
                }

                GUILayout.Space(10);
            }

        GUILayout.EndVertical();
    }

    private IEnumerator PlayTreeGrow()
    {
        if (!CurrentTreeObject) yield break;

        CurrentTreeObject.UpdateStatus(true);

        // Waits for the length of whatever state is active on layer 0 of the current step's
        // Animator right after UpdateStatus.
        yield return new WaitForSeconds(CurrentTreeObject.ObjCurrentStep.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);

	    // From depth 2 on, each grow opens a coin fruit reward.
	    if (MonoSingleton<PlayerDataManager>.Instance.CurrentTreeDepth >= 2) OpenFruitsReward((int)ServerItemIndex.Coin, 1);
    }

	private void OpenFruitsReward(int rewardType, int rewardValue)
	{
		OpenedTreeFruitsRewards.Add(new TreeFruitReward(MonoSingleton<PlayerDataManager>.Instance.CurrentTreeDepth, rewardType, rewardValue));

		StartCoroutine(PlayOpenFruits(MonoSingleton<PlayerDataManager>.Instance.CurrentTreeDepth));
	}


    private IEnumerator PlayOpenFruits(int depth)
    {
        // Depth 2 maps to index 0 and larger depths clamp to the last effect; with three effects,
        // depth 5 gives index 2.
        GameObject effectObj = Instantiate<GameObject>(EffectPrefabFruitsProduce[Mathf.Min(depth - 2, EffectPrefabFruitsProduce.Length - 1)]);

        if (effectObj)
        {
            effectObj.transform.SetParent(CurrentTreeObject.transform, false);
            // The same clamped index picks the fruit position on the tree.
            effectObj.transform.SetLocalPosition(CurrentTreeObject.PosFruits[Mathf.Min(depth - 2, CurrentTreeObject.PosFruits.Length - 1)].x, CurrentTreeObject.PosFruits[Mathf.Min(depth - 2, CurrentTreeObject.PosFruits.Length - 1)].y, 0);

            // The effect stays for one second before it is destroyed.
            yield return new WaitForSeconds(1);

            Destroy(effectObj);
        }
    }

}
