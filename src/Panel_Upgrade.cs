/*
 * Shows up to five talent choices by hiding every option row and reactivating one per entry. The
 * first row is cloned under the same parent when no hidden row is left, and entries beyond five
 * are ignored.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 升级选择界面
/// </summary>
public class Panel_Upgrade : BasePanel
{
    [SerializeField] private List<Panel_Upgrade_Option> options;//可选条目列
    //显示可选项
    public void ShowOptions(TalentData[] upgradeData)
    {
        foreach (var item in options)
        {
            item.gameObject.SetActive(false);
        }

        for (int i = 0; i < Mathf.Min(upgradeData.Length, 5); i++)
        {
            var freeItem = options.Where(ui => !ui.gameObject.activeSelf).FirstOrDefault();
            if (freeItem == null)
            {
                freeItem = Instantiate(options[0], options[0].transform.parent);
                options.Add(freeItem);
            }
            freeItem.gameObject.SetActive(true);
            freeItem.ShowOption(upgradeData[i]);
        }
    }
}
