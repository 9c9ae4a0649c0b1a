using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ControllerModeTests : SceneTest
{
	[Fact]
	public void MouseAndPadTakeTurnsWithTheirCursorPromptsAndSelection()
	{
		Button hidden = null, continueButton = null, resume = null, options = null;
		ControllerUIHandler ui = MenuRig.Controller(h =>
		{
			// One prompt in each of the seven sets (PC, Xbox and PS4 left- and right-handed, Xbox and PS4 general).
			foreach (FieldInfo prompts in typeof(ControllerUIHandler).GetFields().Where(f => f.FieldType == typeof(GameObject[])))
				prompts.SetValue(h, new[] { new GameObject(prompts.Name) });
			hidden = new GameObject("Hidden").AddComponent<Button>();
			hidden.gameObject.SetActive(false);
			// Continue without a save file: shown but not interactable.
			continueButton = new GameObject("Continue").AddComponent<Button>();
			continueButton.interactable = false;
			resume = new GameObject("Resume").AddComponent<Button>();
			options = new GameObject("Options").AddComponent<Button>();
			h.firstSelection = new[] { hidden, continueButton, resume, options };
			h.targetScroll = new GameObject("Scrollbar").AddComponent<Scrollbar>();
		});
		MenuControl.isLeftHanded = 1;
		Frames(2);
		Assert.True(ui.pcPrompts[0].activeSelf);
		Assert.False(ui.xboxLPrompts[0].activeSelf || ui.generalXboxPrompts[0].activeSelf);

		// The pause menu opens for the mouse.
		ui.EnableInteraction();
		ui.showMouse = true;
		EngineHost.SetAxis("MouseMovement", 1f);
		Frames(2);
		Assert.True(ui.isMouse && Cursor.visible);
		Assert.Equal(CursorLockMode.Confined, Cursor.lockState);
		Assert.Null(EventSystem.current.currentSelectedGameObject);

		// A slight drift of the stick is no pad yet; a push is.
		EngineHost.SetAxis("MouseMovement", 0f);
		EngineHost.SetAxis("ControllerMovement", -0.05f);
		Frames(2);
		Assert.True(ui.isMouse);
		EngineHost.SetAxis("ControllerMovement", -0.6f);
		Frames(2);
		Assert.False(ui.isMouse || Cursor.visible);
		Assert.True(ui.isUsingController);
		Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
		Assert.True(ui.xboxLPrompts[0].activeSelf && ui.generalXboxPrompts[0].activeSelf);
		Assert.False(ui.pcPrompts[0].activeSelf || ui.xboxRPrompts[0].activeSelf);
		Assert.Equal(("LeftVertical", "LeftMouse X", "RightClick", "LeftClick"), (MenuControl.movePlayerVertInput,
			MenuControl.lookPlayerHorInput, MenuControl.interactInput, MenuControl.examineInput));
		Seconds(0.1f);
		Assert.Same(resume.gameObject, EventSystem.current.currentSelectedGameObject);
		// When the selected one stops being interactable, the next interactable one takes over.
		resume.interactable = false;
		Frames(2);
		Assert.Same(options.gameObject, EventSystem.current.currentSelectedGameObject);

		// The stick held up scrolls the list at scrollStep a second.
		EngineHost.SetAxis("ControllerMovement", 0f);
		ui.isScrolling = true;
		EngineHost.SetAxis("Mouse Y", 1f);
		Seconds(1f);
		Assert.Equal(0.2f, ui.targetScroll.value, 2);

		EngineHost.SetAxis("MouseMovement", 0.5f);
		Frames(1);
		Assert.True(ui.isMouse && ui.pcPrompts[0].activeSelf && Cursor.visible);
		Assert.False(ui.xboxLPrompts[0].activeSelf);
		Seconds(0.1f);
		Assert.Null(EventSystem.current.currentSelectedGameObject);
		AssertNoErrors();
	}
}
