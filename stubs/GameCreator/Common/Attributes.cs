// Stand-in for Game Creator 2's editor attributes (GameCreator.Runtime.Common, not rebuilt): Title,
// Description, Category, Keywords and Image label a condition or instruction in the editor's pickers.
// Here they only keep what they are given; TPolymorphicItem.Title reads the Title one.
using System;

namespace GameCreator.Runtime.Common
{
    [AttributeUsage(AttributeTargets.Class)]
    public class TitleAttribute : Attribute
    {
        public string Title { get; }

        public TitleAttribute(string title) => Title = title;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class DescriptionAttribute : Attribute
    {
        public string Description { get; }

        public DescriptionAttribute(string description) => Description = description;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CategoryAttribute : Attribute
    {
        public string Category { get; }

        public CategoryAttribute(string category) => Category = category;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class KeywordsAttribute : Attribute
    {
        public string[] Keywords { get; }

        public KeywordsAttribute(params string[] keywords) => Keywords = keywords;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ImageAttribute : Attribute
    {
        public Type IconType { get; }
        public ColorTheme.Type Color { get; }

        public ImageAttribute(Type iconType, ColorTheme.Type color)
        {
            IconType = iconType;
            Color = color;
        }
    }
}
