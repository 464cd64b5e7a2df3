/*
 * Keeps the ordered items of one named web page and reorders them one step at a time. The generic
 * base owns the list and the swap logic. Each typed page only appends items and forwards its move
 * calls to the protected MoveUp and MoveDown. The same rules therefore hold for lights, scenarios,
 * automations, temperature controls and Omz cameras.
 */
using System.Collections.Generic;

namespace CalraVia.Configurators.Common.Entities.WebPages
{
    /// <summary>
    /// A named page of items; the order of Items is the order on the page.
    /// </summary>
    public abstract class InnerWebPage<T> where T : WebPageItem
    {
        protected InnerWebPage(string description)
        {
            Description = description;
            // The list is created here and its setter is private, so a page's list is never null
            // and callers change it in place.
            Items = new List<T>();
        }

        public string Description { get; set; }

        public List<T> Items { get; private set; }

        /// <summary>
        /// False when the item is not on the page or is already first.
        /// </summary>
        protected bool MoveUp(T item)
        {
            // IndexOf finds the first occurrence by Equals, which none of the shown item classes
            // override, so a matching item is the same instance.
            int index = Items.IndexOf(item);
            if (index <= 0)
            {
                return false;
            }
            // Reversing the two-element range that starts one before the item swaps it with its
            // predecessor: in A,B,C, moving B reverses indices 0 and 1 to give B,A,C.
            Items.Reverse(index - 1, 2);
            return true;
        }

        /// <summary>
        /// False when the item is not on the page or is already last.
        /// </summary>
        protected bool MoveDown(T item)
        {
            int index = Items.IndexOf(item);
            // The last-index check keeps Reverse(index, 2) from reaching past the end, which would
            // throw ArgumentException.
            if (index < 0 || index == Items.Count - 1)
            {
                return false;
            }
            // Swaps the item with its successor: in A,B,C, moving B reverses indices 1 and 2 to
            // give A,C,B.
            Items.Reverse(index, 2);
            return true;
        }
    }

    public class LightsInnerWebPage : InnerWebPage<Light>
    {
        public LightsInnerWebPage(string description) : base(description)
        {
        }

        public void AddLight(Light light)
        {
            // New lights are appended, so they show last on the page until moved.
            Items.Add(light);
        }

        public bool MoveUpLight(Light light)
        {
            return MoveUp(light);
        }

        public bool MoveDownLight(Light light)
        {
            return MoveDown(light);
        }
    }

    public class ScenariosInnerWebPage : InnerWebPage<Scenario>
    {
        public ScenariosInnerWebPage(string description) : base(description)
        {
        }

        public void AddScenario(Scenario scenario)
        {
            Items.Add(scenario);
        }

        public bool MoveUpScenario(Scenario scenario)
        {
            return MoveUp(scenario);
        }

        public bool MoveDownScenario(Scenario scenario)
        {
            return MoveDown(scenario);
        }
    }

    public class AutomationInnerWebPage : InnerWebPage<Automation>
    {
        public AutomationInnerWebPage(string description) : base(description)
        {
        }

        public void AddAutomation(Automation automation)
        {
            Items.Add(automation);
        }

        public bool MoveUpAutomation(Automation automation)
        {
            return MoveUp(automation);
        }

        public bool MoveDownAutomation(Automation automation)
        {
            return MoveDown(automation);
        }
    }

    public class TempControlInnerWebPage : InnerWebPage<TempControl>
    {
        public TempControlInnerWebPage(string description) : base(description)
        {
        }

        public void AddTempControl(TempControl tempControl)
        {
            Items.Add(tempControl);
        }

        public bool MoveUpTempControl(TempControl tempControl)
        {
            return MoveUp(tempControl);
        }

        public bool MoveDownTempControl(TempControl tempControl)
        {
            return MoveDown(tempControl);
        }
    }

    public class CameraInnerWebPage : InnerWebPage<OmzCamera>
    {
        public CameraInnerWebPage(string description) : base(description)
        {
        }

        public void AddCamera(OmzCamera camera)
        {
            Items.Add(camera);
        }

        public bool MoveUpCamera(OmzCamera camera)
        {
            return MoveUp(camera);
        }

        public bool MoveDownCamera(OmzCamera camera)
        {
            return MoveDown(camera);
        }
    }
}
