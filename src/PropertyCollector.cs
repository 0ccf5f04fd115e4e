/*
 * Collects the items of one collection property of a control, naming each item and giving it an
 * element type found by reflection on the owner's class. Properties read after AddItem go to the
 * most recently added item. GetItemNames and GetProperties later emit the gathered items in the
 * order they were added.
 */
using System;
using System.Text;

public class PropertyCollector : IPropertyWriter
{
    private string collectionName;
    private System.Collections.ArrayList items = null;
    private ControlWrapper owner = null;
    private ControlWrapper currentItem = null;
    public string valueType = null;
    public PropertyCollector()
    {
    }
    /// <summary>
    /// Picks the element type by fallback. First choice is the type of an int-indexed Item
    /// property, if there is one. Otherwise it is the property type's full name with Collection
    /// removed. When the owner has no such property, the collection name itself is used.
    /// </summary>
    public PropertyCollector(string collectionName, ControlWrapper owner)
    {
        this.collectionName = collectionName;
        this.owner = owner;
        items = new System.Collections.ArrayList();
        ReflectedClass ownerClass = owner.node.returnType.ClassRef;
        System.Reflection.PropertyInfo property = ownerClass.FindProperty(collectionName);
        valueType = null;
        if (property != null)
        {
            System.Type propertyType = property.PropertyType;
            System.Reflection.PropertyInfo itemProperty = propertyType.GetProperty("Item", new System.Type[] { typeof(int) });
            if (itemProperty != null)
            {
                valueType = itemProperty.PropertyType.FullName;
            }
            else
            {
                valueType = propertyType.FullName.Replace("Collection", "");
            }
        }
        else
        {
            valueType = collectionName;
        }
    }
    public void AddItem(ControlWrapper item)
    {
        // Drops the last character of the collection name and appends the counter, so the first
        // item of Columns is Column0.
        string name = this.collectionName.Substring(0, this.collectionName.Length - 1) + itemCounter;
        itemCounter++;
        item.AddProp("name", name);
        item.componentName = name;
        item.typeName = this.valueType;
        this.items.Add(item);
        this.currentItem = item;
    }
    public string GetItemNames(string prefix)
    {
        StringBuilder builder = new StringBuilder();
        foreach (ControlWrapper item in this.items)
        {
            // Each name is preceded by the prefix and followed by a comma and a line break,
            // including the last one.
            builder.Append(prefix).Append(item.componentName).Append(",\r\n");
        }
        return builder.ToString();
    }
    public void AddBinaryValue(MemberDefinition value)
    {
    }
    /// <summary>
    /// Needs a prior AddItem, because properties attach to the latest item.
    /// </summary>
    public void AddProp(string name, object value)
    {
        this.currentItem.AddProp(name, value);
    }
    public void AddPropEnd()
    {
    }
    public void addBinaryProperty(string name, object value)
    {
    }
    public string GetProperties()
    {
        StringBuilder builder = new StringBuilder();
        foreach (ControlWrapper item in this.items)
        {
            builder.Append(item.getProperties());
        }
        return builder.ToString();
    }
    /// <summary>
    /// Static, so numbering runs on across all collectors instead of restarting for each
    /// collection.
    /// </summary>
    private static int itemCounter = 0;
}
