/*
 * Adds one Services flag controlling whether AppLinks status is refreshed when the app returns
 * from background; it defaults to true.
 */
using FullInspector;

public partial class AppSettings
{
    [InspectorTooltip("При выходе из фона обновлять статус AppLinks")]
    [InspectorOrder(10.11)]
    [InspectorCategory("Services")]
    [ShowInInspector]
    public bool refreshAppLinksWhenOnPause = true;
}
