/*
 * A UI Graphic that adds no vertices in OnFillVBO, so it draws nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class EmptyGraphic : Graphic
{
    protected override void OnFillVBO(List<UIVertex> vbo)
    {
        return;
    }
}
