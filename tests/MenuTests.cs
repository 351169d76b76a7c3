using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MenuTests : LoopTest
    {
        static MenuWindow NewWindow(out Button button)
        {
            new GameObject("EventSystem").AddComponent<EventSystem>();
            var go = new GameObject("Window");
            go.AddComponent<Canvas>().enabled = false;
            var window = go.AddComponent<MenuWindow>();
            var b = new GameObject("Button");
            b.transform.SetParent(go.transform);
            button = b.AddComponent<Button>();
            window.SetStartingSelectedObject(button);
            return window;
        }

        // J26: a window opens with its first button selected and closes on the cancel button.
        [Fact]
        public void MenuWindow_opens_on_its_first_button_and_closes_on_cancel()
        {
            var window = NewWindow(out var button);
            Engine.Run(2);

            window.OpenWindow();
            Engine.Run(2);
            Assert.True(window.windowActive);
            Assert.True(window.canvas.enabled);
            Assert.Same(button.gameObject, EventSystem.current.currentSelectedGameObject);

            Engine.PressKey(KeyCode.Escape);
            Engine.Run(3);
            Assert.False(window.windowActive);
            Assert.False(window.gameObject.activeSelf);
        }

        [Fact]
        public void MenuWindow_that_prevents_manual_closing_stays_open_on_cancel()
        {
            var window = NewWindow(out _);
            window.preventManualClosing = true;
            window.OpenWindow();
            Engine.Run(2);

            Engine.PressKey(KeyCode.Escape);
            Engine.Run(3);
            Assert.True(window.windowActive);
        }
    }
}
