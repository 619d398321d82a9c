// Stand-in for MapGIS: annotation class kinds (all stored as text annotation).
namespace MapGIS.GeoObjects
{
    /// <summary>注记类类型</summary>
    public enum AnnType
    {
        ANNOTATION_TEXT,
        Text = ANNOTATION_TEXT,
        Simple = ANNOTATION_TEXT,
        Basic = ANNOTATION_TEXT,
        AnnTypeNote = ANNOTATION_TEXT
    }
}
