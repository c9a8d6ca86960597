/*
 * Checks the cards on the pointed experience objects: how hovering opens them, and which title,
 * description and type icon each kind of experience shows.
 */
using UnityEngine;
using Xunit;

public class ExperienceObjectTests : WorldTest
{
    /// <summary>
    /// Reaches a card through the object the pointer targets for that experience.
    /// </summary>
    static ExperienceObjectUI Card(ExperienceData experience)
    {
        return World.Pointed(experience.name).GetComponent<ExperienceObject>().experienceObjectUI;
    }

    [Fact]
    public void HoverOpensTheAnimatedCardAndShowsThePlainOne()
    {
        Animator animator = Card(World.Photo).GetComponent<Animator>();
        // Photo cards open through the animator's Open flag and keep their plain view active,
        // while scene cards instead show and hide the plain view.
        World.Pointed(World.Photo.name).OnHover.Invoke();
        Assert.True(animator.GetBool("Open"));
        World.Pointed(World.Photo.name).OnHoverExit.Invoke();
        Assert.False(animator.GetBool("Open"));
        Assert.True(Card(World.Photo).hoveredUI.activeSelf);

        GameObject hoveredUI = Card(World.Suite).hoveredUI;
        Assert.False(hoveredUI.activeSelf);
        World.Pointed(World.Suite.name).OnHover.Invoke();
        Assert.True(hoveredUI.activeSelf);
        World.Pointed(World.Suite.name).OnHoverExit.Invoke();
        Assert.False(hoveredUI.activeSelf);
    }

    [Fact]
    public void CardsShowTheirTitleDescriptionAndTypeIcon()
    {
        ExperienceObjectUI photo = Card(World.Photo);
        Assert.True(photo.titleText.gameObject.activeSelf);
        Assert.False(photo.titleImage.gameObject.activeSelf);
        Assert.Equal("Kitchen", photo.titleText.text);
        Assert.Equal(World.Photo.description, photo.descriptionText.text);
        Assert.Equal(new[] { true, false, false }, Icons(photo));
        Assert.Equal(new[] { false, true, false }, Icons(Card(World.Video)));
        // The scene experience shows the video icon, as it has none of its own.
        Assert.Equal(new[] { false, true, false }, Icons(Card(World.Suite)));

        // The panel swaps its title text for a sprite and sits higher, at exactly 0.244 on y.
        ExperienceObjectUI panel = Card(World.Panel);
        Assert.False(panel.titleText.gameObject.activeSelf);
        Assert.True(panel.titleImage.gameObject.activeSelf);
        Assert.Same(World.Panel.titleSprite, panel.titleImage.sprite);
        Assert.Equal(new[] { false, false, true }, Icons(panel));
        Assert.Equal(0.244f, panel.transform.localPosition.y);

        Assert.True(photo.typeIconPanel.activeSelf);
        // An experience with no type hides the whole icon panel.
        Assert.False(Card(World.None).typeIconPanel.activeSelf);
    }

    /// <summary>
    /// Icon states in a fixed order: photo, video, panel.
    /// </summary>
    static bool[] Icons(ExperienceObjectUI card)
    {
        return new[] { card.photoIcon.activeSelf, card.videoIcon.activeSelf, card.panelIcon.activeSelf };
    }
}
