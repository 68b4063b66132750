using System.Linq;
using UnityEngine;
using Xunit;
public class ScratchI7 : GameTest
{
    [Fact]
    public void Probe()
    {
        Run("wait 3");
        LoadScene(SceneID.LevelSelectScene);
        Run("call LevelSelectSceneController OnButtonClick item_collection", "wait 1");
        var w = Window<WItemCollection>("Overlay Canvas/WItemCollection");
        var ctr = (System.Collections.IList)typeof(WItemCollection).GetField("itemControllers", System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Instance).GetValue(w);
        var tr = (Transform)ctr[0];
        System.IO.File.WriteAllText("/tmp/i7/probe.txt", $"list={w.currentItemList?.Count} ctr={ctr.Count} parent={tr.parent?.name} active={tr.gameObject.activeSelf} {tr.gameObject.activeInHierarchy} name={tr.name} container={w.itemListContainer.name} kids={w.itemListContainer.childCount}");
    }
}
