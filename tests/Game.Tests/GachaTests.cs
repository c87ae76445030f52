using System;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

/// <summary>J9 gacha.</summary>
public class GachaTests : GameTest
{
    readonly ITestOutputHelper output;
    public GachaTests(ITestOutputHelper output) { this.output = output; }

    void Dump(Transform t, string indent = "")
    {
        var texts = string.Join(",", t.GetComponents<Text>().Select(x => x.text));
        var cg = t.GetComponent<CanvasGroup>();
        output.WriteLine(indent + t.name + (t.gameObject.activeSelf ? "" : " (off)") + (cg != null ? " alpha=" + cg.alpha : "") + " [" + string.Join(",", t.GetComponents<Component>().Select(c => c.GetType().Name)) + "] " + texts);
        for (int i = 0; i < t.childCount; i++) Dump(t.GetChild(i), indent + "  ");
    }

    [Fact]
    public void Scratch()
    {
        var portal = ReachPortal();
        portal.OnTap_Gacha();
        EngineLoop.Run(30);
        Dump(((Component)portal.GachaMenu).transform);
        output.WriteLine(string.Join(",", MenuManager.GetInstance.MenuStack.Select(m => m.name)));
        var menu = (GachaMenu)portal.GachaMenu;
        var rare = menu.Entries.First(e => e.EntryData.gacha_id == 2) as GachaEntry;
        rare.OnTap_PriceEntry_1();
        EngineLoop.Run(5);
        output.WriteLine("dialog: " + DialogManager.GetInstance.CurrentDialog);
        Find<DialogYESNOController>().OnTap_YES();
        var anim = menu.GachaResultMenu.GachaAnimController;
        for (int i = 0; i < 20; i++)
        {
            EngineLoop.Run(15);
            output.WriteLine(i + " playing=" + anim.IsPlayingAnim + " tapped=" + anim.TappedGem + " stack=" + string.Join(",", MenuManager.GetInstance.MenuStack.Select(m => m.name)) + " processing=" + menu.GachaResultMenu.IsProcessing);
            if (i == 5 || i == 10 || i== 15) { Input.SetMouseButton(0, true); EngineLoop.Frame(); Input.SetMouseButton(0, false); }
        }
        Dump(menu.GachaResultMenu.transform);
    }
}
