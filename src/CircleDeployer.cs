/*
 * Places every direct child of this object on a circle of radius _radius around its position in
 * the XY plane, in name order. It runs on Awake, on each Inspector edit and from the component's
 * "Deploy" context menu.
 */
using UnityEngine;
using System.Collections.Generic;

// 子要素を円形に配置するスクリプト
public class CircleDeployer : MonoBehaviour
{
    // 半径
    [SerializeField]
    private float _radius;

    // 配置処理
    private void Awake()
    {
        Deploy();
    }

    // Inspector上での値操作反映用
    private void OnValidate()
    {
        Deploy();
    }

    // 配置実処理
    [ContextMenu("Deploy")]
    private void Deploy()
    {
        // 子要素を配置順に並び替える
        List<GameObject> children = new List<GameObject>();
        foreach (Transform child in transform)
        {
            children.Add(child.gameObject);
        }
        children.Sort((a, b) =>
        {
            // Names are compared as strings, so "Item10" sorts before "Item2".
            return string.Compare(a.name, b.name);
        });

        // 1つごとの角度 = 360度 / 個数
        float deltaAngle = 360.0f / children.Count;
        for (int i = 0; i < children.Count; i++)
        {
            // 現在の座標から自分の座標を算出
            Vector3 position = transform.position;
            // Starts at 90 degrees and steps clockwise, so with 4 children the angles are 90, 0,
            // -90 and -180: top, right, bottom, left.
            float angle = (90 - deltaAngle * i) * Mathf.Deg2Rad;
            position.x += _radius * Mathf.Cos(angle);
            position.y += _radius * Mathf.Sin(angle);
            // 配置
            children[i].transform.position = position;
        }
    }
}
