/*
 * An achievement screen filled from display views, shown and hidden, with an event for its hide
 * button.
 */
using System;
using System.Collections.Generic;

namespace Achievements
{
    public interface IAchievementUI
    {
        event Action OnHideBtnClick;
        void Init(List<IAchievementAbout> achievements);
        void Shown();
        void Hide();
    }
}
