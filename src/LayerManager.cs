/*
 * Hands out named full-screen layers from one shared instance: the first request for a name, or
 * one after its layer was disposed, makes a GComponent sized to GRoot and adds it there.
 */
using System.Collections.Generic;
using FairyGUI;

/// <summary>
/// Named full-screen layers on GRoot, each made on first ask, above the ordinary screens.
/// </summary>
public class LayerManager
{
    private static LayerManager _inst;

    private Dictionary<string, GComponent> layers = new Dictionary<string, GComponent>();

    public static LayerManager getInst()
    {
        if (_inst == null)
        {
            _inst = new LayerManager();
        }
        return _inst;
    }

    public GComponent getLayer(string name)
    {
        if (!layers.ContainsKey(name) || layers[name].isDisposed)
        {
            GComponent layer = new GComponent();
            layer.name = name;
            layer.width = GRoot.inst.width;
            layer.height = GRoot.inst.height;
            // An order above zero keeps the layer over GRoot's unsorted children.
            layer.sortingOrder = 1;
            GRoot.inst.AddChild(layer);
            layers[name] = layer;
        }
        return layers[name];
    }
}
