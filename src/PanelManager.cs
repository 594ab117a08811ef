/*
 * Singleton that keeps name-to-panel entries and looks panels up by their class name. On a miss it
 * instantiates a prefab from Resources under the panel container, and open and close calls then go
 * through BasePanel. An inspector toggle rebuilds the entries from the container's children.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

public class PanelManager : BaseSingleton<PanelManager>
{
    [System.Serializable]
    public class PanelEntry
    {
        public string panelName;
        public BasePanel panel;
    }

    [SerializeField] private List<PanelEntry> panelEntries = new List<PanelEntry>();

    [SerializeField] private bool addPanelEntryToList;
    /// <summary>
    /// The flag works as an inspector button: it clears itself and replaces the list with one entry
    /// per child of panelBox, named after the child GameObject. Child names must therefore equal
    /// panel class names to be found.
    /// </summary>
    private void OnValidate()
    {
        if (addPanelEntryToList && panelBox != null)
        {
            addPanelEntryToList = false;
            panelEntries = new List<PanelEntry>();
            for (int i = 0; i < panelBox.childCount; i++)
            {
                var panel = panelBox.GetChild(i);
                panelEntries.Add(new PanelEntry { panelName = panel.name, panel = panel.GetComponent<BasePanel>() });
            }
        }
    }

    public EventSystem eventSystem;
    public RectTransform panelBox;

    private void Reset()
    {
        eventSystem = GetComponentInChildren<EventSystem>();
        panelBox = transform.Find("PanelBox").GetComponent<RectTransform>();
    }

    /// <summary>
    /// The short screen side is fixed at 1080 and the long side is scaled. Integer division
    /// truncates, so 1366x768 gives a width of 1080*1366/768 = 1920 and a height of 1080.
    /// </summary>
    public void SetPanelSizeAsScreen(RectTransform panelRect)
    {
        float width, height;
        if (Screen.width > Screen.height)
        {
            width = 1080 * Screen.width / Screen.height;
            height = 1080;
        }
        else
        {
            width = 1080;
            height = 1080 * Screen.height / Screen.width;
        }
        panelRect.sizeDelta = new Vector2(width, height);
    }

    /// <summary>
    /// A miss, or a matching entry whose panel is not a T, falls through to loading "UI/&lt;class
    /// name&gt;". The prefab is instantiated under panelBox and an entry is appended; a failed load
    /// logs an error and returns null.
    /// </summary>
    public T GetPanel<T>() where T : BasePanel
    {
        var panelName = typeof(T).Name;
        var panelPool = panelEntries.Where(panel => panel.panelName == panelName).Select(panel => panel.panel).FirstOrDefault() as T;
        if (panelPool != null)
        {
            return panelPool;
        }
        var path = $"UI/{panelName}";
        var panelLoad = Resources.Load<T>(path);
        if (panelLoad != null)
        {
            panelLoad = Instantiate(panelLoad, panelBox);
            panelEntries.Add(new PanelEntry { panelName = panelName, panel = panelLoad });
            return panelLoad;
        }
        Debug.LogError("面板加载失败: " + path);
        return null;
    }

    public T OpenPanel<T>() where T : BasePanel
    {
        var panel = GetPanel<T>();
        if (panel != null)
            panel.Open();
        return panel;
    }

    /// <summary>
    /// Closes only a cached panel; unlike OpenPanel it never loads one.
    /// </summary>
    public void ClosePanel<T>() where T : BasePanel
    {
        var panelName = typeof(T).Name;
        var panel = panelEntries.Where(panel => panel.panelName == panelName).Select(panel => panel.panel).FirstOrDefault() as T;
        panel?.Close();
    }

    public void CloseAllPanels()
    {
        foreach (var panel in panelEntries)
        {
            if (panel.panel != null)
            {
                panel.panel.Close();
            }
        }
    }

    public void ClosePanelsExcept<T>() where T : BasePanel
    {
        foreach (var panel in panelEntries)
        {
            if (panel.panelName != typeof(T).Name && panel.panel != null)
            {
                panel.panel.Close();
            }
        }
    }
}
