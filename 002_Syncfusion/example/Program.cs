// Shows a Forms tree view over a small hierarchy through 002's TreeViewRenderer in the Android
// stand-in's window, taps the expander of a row and then a child row, and prints what the window
// shows after each (rows indented by level, the selected row in brackets).
using System;
using System.Collections.Generic;
using System.Linq;
using AndroidHost;
using Syncfusion.XForms.TreeView;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Application = Android.App.Application;

Forms.Init(Application.Context);
var tree = new SfTreeView
{
    ChildPropertyName = nameof(Item.Items),
    ItemsSource = new List<Item>
    {
        new Item("Fruits", new Item("Apple"), new Item("Banana"), new Item("Citrus", new Item("Lemon"))),
        new Item("Vegetables", new Item("Carrot")),
        new Item("Grains"),
    },
    ItemTemplate = new DataTemplate(() =>
    {
        var label = new Label();
        label.SetBinding(Label.TextProperty, "Content.Name");
        return new ViewCell { View = label };
    }),
};
var window = new Window(360, 320);
window.SetContent((Android.Views.View)Platform.CreateRendererWithContext(tree, Application.Context));
Print("The tree view shows:");

var fruits = window.Shows().First(shown => shown.Text == "Fruits");
var expander = window.Shows().First(shown => shown.Bounds.Top == fruits.Bounds.Top && shown.Bounds.Left < fruits.Bounds.Left);
window.Tap(expander.Bounds.CenterX, expander.Bounds.CenterY);
Print("After a tap on the expander of Fruits:");

var banana = window.Shows().First(shown => shown.Text == "Banana");
window.Tap(banana.Bounds.CenterX, banana.Bounds.CenterY);
Print("After a tap on Banana:");
Console.WriteLine($"SelectedItem: {((Item)tree.SelectedItem)?.Name}");

void Print(string title)
{
    Console.WriteLine(title);
    Console.WriteLine(window.Describe());
    Console.WriteLine();
}

internal class Item
{
    public Item(string name, params Item[] items)
    {
        Name = name;
        Items = items.ToList();
    }

    public string Name { get; }

    public List<Item> Items { get; }
}
