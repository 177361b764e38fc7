/*
 * Models the per-question part of a quiz layout as nested serializable classes. A question holds a
 * grid, status and title elements and answer buttons, and these in turn hold images, labels and
 * colour rules. Every class exposes its concrete members again through interface-typed properties.
 * GetAssets walks this tree from the top, handing one loader to each element that carries images.
 * A single call on a question therefore reaches the background image and the grid's, status's,
 * title's and every button's images.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MisaTro.Model;

namespace Elvator.Business.Domain.Model.Game
{
    /// <summary>
    /// Layout of one question of a flexible quiz: background, grid, status and title elements and answer buttons.
    /// </summary>
    [Serializable]
    public class QuestionFormatting : IQuestionFormatting
    {
        public int QuestionSequenceNumber { get; set; }
        public Asset BackgroundImage { get; set; }
        public AlternateBackgroundSource BackgroundImageAlt { get; set; }
        public bool UseGrid { get; set; }
        public GridDetails GridDetails { get; set; }
        /// <summary>
        /// Status and Title share the FixedElement shape: a position with a label and an image.
        /// </summary>
        public FixedElement Status { get; set; }
        public FixedElement Title { get; set; }
        public List<ButtonElement> ButtonElements { get; set; }
        public List<AnswerButtonRule> AnswerButtonRules { get; set; }

        #region IQuestionFormatting implementation
        public IGridDetails IGridDetails { get { return GridDetails; } }
        public IFixedElement IStatus { get { return Status; } }
        public IFixedElement ITitle { get { return Title; } }
        /// <summary>
        /// These list properties copy into a new list on each read, so changes to the returned list
        /// do not reach the model; a null list stays null.
        /// </summary>
        public List<IButtonElement> IButtonElements { get { return ButtonElements == null ? null : ButtonElements.Cast<IButtonElement>().ToList(); } }
        public List<IAnswerButtonRule> IAnswerButtonRules { get { return AnswerButtonRules == null ? null : AnswerButtonRules.Cast<IAnswerButtonRule>().ToList(); } }

        /// <summary>
        /// BackgroundImage is replaced by whatever the loader returns for it. BackgroundImageAlt
        /// and the colour rules are never passed to the loader.
        /// </summary>
        public void GetAssets(Func<Asset, AssetType, Asset> loader)
        {
            if (BackgroundImage != null)
            {
                BackgroundImage = loader(BackgroundImage, AssetType.IMAGE);
            }
            if (GridDetails != null)
            {
                GridDetails.GetAssets(loader);
            }
            if (Status != null)
            {
                Status.GetAssets(loader);
            }
            if (Title != null)
            {
                Title.GetAssets(loader);
            }
            if (ButtonElements != null)
            {
                ButtonElements.ForEach(b => b.GetAssets(loader));
            }
        }
        #endregion
    }

    /// <summary>
    /// Colour of one element of an answer button in one selected/feedback state.
    /// </summary>
    [Serializable]
    public class AnswerButtonRule : IAnswerButtonRule
    {
        public RuleElementType ElementType { get; set; }
        public RuleSelectedState SelectedState { get; set; }
        public RuleFeedbackState FeedbackState { get; set; }
        /// <summary>
        /// This is the model's own Color struct, so a string value can be turned into it through
        /// its ColorConverter.
        /// </summary>
        public Color Color { get; set; }
    }

    /// <summary>
    /// A positioned element with a label and an image (question status, title).
    /// </summary>
    [Serializable]
    public class FixedElement : IFixedElement
    {
        public Rect Position { get; set; }
        public Label Label { get; set; }
        public Image Image { get; set; }

        public ILabel ILabel { get { return Label; } }
        public IImage IImage { get { return Image; } }

        /// <summary>
        /// Only the image is handed to the loader; the label carries nothing that is loaded here.
        /// </summary>
        public void GetAssets(Func<Asset, AssetType, Asset> loader)
        {
            if (Image != null)
            {
                Image.GetAssets(loader);
            }
        }
    }

    /// <summary>
    /// An answer button: its position, the value it answers, its images, label and colour rules.
    /// </summary>
    [Serializable]
    public class ButtonElement : IButtonElement
    {
        public Rect Position { get; set; }
        public string ReturnValue { get; set; }
        public Image Bg { get; set; }
        public Image Stroke { get; set; }
        public Image Fg { get; set; }
        public Label Label { get; set; }
        public List<AnswerButtonRule> AnswerButtonRules { get; set; }
        public string Id { get; set; }

        public IImage IBg { get { return Bg; } }
        public IImage IStroke { get { return Stroke; } }
        public IImage IFg { get { return Fg; } }
        public ILabel ILabel { get { return Label; } }
        public List<IAnswerButtonRule> IAnswerButtonRules { get { return AnswerButtonRules == null ? null : AnswerButtonRules.Cast<IAnswerButtonRule>().ToList(); } }

        public void GetAssets(Func<Asset, AssetType, Asset> loader)
        {
            // Bg, Stroke and Fg are handed to the loader in that order, and a missing one is
            // skipped.
            foreach (Image image in new[] { Bg, Stroke, Fg })
            {
                if (image != null)
                {
                    image.GetAssets(loader);
                }
            }
        }
    }

    /// <summary>
    /// The grid the answer buttons are laid out on.
    /// </summary>
    [Serializable]
    public class GridDetails : IGridDetails
    {
        public Vector2D Origin { get; set; }
        public Vector2D CellSize { get; set; }
        public Vector2D NumberOfCells { get; set; }
        public bool UseDefault { get; set; }
        public Image Bg { get; set; }
        public Image Stroke { get; set; }
        public Image Fg { get; set; }

        public IImage IBg { get { return Bg; } }
        public IImage IStroke { get { return Stroke; } }
        public IImage IFg { get { return Fg; } }

        public void GetAssets(Func<Asset, AssetType, Asset> loader)
        {
            // Same order as for the buttons: background, stroke, then foreground image, each only
            // when set.
            foreach (Image image in new[] { Bg, Stroke, Fg })
            {
                if (image != null)
                {
                    image.GetAssets(loader);
                }
            }
        }
    }
}
