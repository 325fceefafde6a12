/*
 * Drives four tutorial arrows from the player's movement. On each direction change reported by the
 * body's mover, the arrow for the new direction is marked selected, and the new direction's
 * orientation picks the selectable pair: up and down for horizontal, left and right for vertical,
 * with the rest unselectable. A swipe counter shows the whole set on the first change and fades it
 * on the swipesBeforeFade-th. Init must run before any event or hide call, because both read
 * allArrows.
 */
using System;
using System.Linq;
using Obbera.Grids;
using Obbera.TelbeDex.Utils.Extensions;
using UnityEngine;

namespace Obbera.IcoBitZip.IngameScene.PlayerModule {
    public class PlayerTutorialArrowController : MonoBehaviour {
        [SerializeField]
        private PlayerTutorialArrow up, down, left, right;

        [SerializeField]
        private PlayerBody playerBody;

        private PlayerTutorialArrow[] allArrows;

        private int swipesMade = 0;

        /// <summary>
        /// This is compared by equality, so with the default 4 the arrows fade on the fourth
        /// change. With a value of 1 the fade branch is hit first, and the arrows are never shown.
        /// </summary>
        [SerializeField] private int swipesBeforeFade = 4;

        private void Start() {
            Init();
            HideArrows();
        }

        private void Init() {
            allArrows = new[] { up, down, left, right };

            playerBody.Mover.DirectionChanged += OnDirectionChanged;
        }

        /// <summary>
        /// OnSelected comes first, so the selectable or unselectable call that follows for the same
        /// arrow is applied after it.
        /// </summary>
        private void OnDirectionChanged(Vector2 from, Vector2 to) {
            GetArrow(to.GetDirection()).OnSelected();
            UpdateArrowVisibility(to.GetOrientation());
            OnAnyDirectionChange();
        }

        private void UpdateArrowVisibility(Orientation? orientation) {
            foreach (var arrow in SelectableArrows(orientation)) {
                arrow.OnSelectable();
            }

            foreach (var arrow in UnselectableArrows(orientation)) {
                arrow.OnUnselectable();
            }
        }

        private void OnAnyDirectionChange() {
            swipesMade++;
            // The counter keeps growing past swipesBeforeFade, so later changes neither show nor
            // fade the arrows again.
            if ( swipesMade == swipesBeforeFade ) {
                FadeArrows();
            } else if ( swipesMade == 1 ) {
                ShowArrows();
            }
        }

        private PlayerTutorialArrow[] SelectableArrows(Orientation? currentOrientation) {
            // With no orientation all four arrows are selectable, and UnselectableArrows comes
            // back empty.
            if ( !currentOrientation.HasValue) {
                return new[] { down, up, left, right };
            }

            switch ( currentOrientation.Value ) {
                case Orientation.Horizontal:
                    return new[] { down, up };
                case Orientation.Vertical:
                    return new[] { left, right };
            }

            throw new ArgumentOutOfRangeException(nameof(currentOrientation));
        }

        private PlayerTutorialArrow[] UnselectableArrows(Orientation? currentOrientation) {
            // Except keeps the arrows of allArrows that are not in the selectable set, so
            // horizontal leaves left and right.
            return allArrows.Except(SelectableArrows(currentOrientation)).ToArray();
        }

        private PlayerTutorialArrow GetArrow(Direction? dir) {
            if ( !dir.HasValue) {
                return null;
            }

            switch ( dir.Value ) {
                case Direction.Down:
                    return down;
                case Direction.Left:
                    return left;
                case Direction.Right:
                    return right;
                case Direction.Up:
                    return up;
            }

            throw new ArgumentOutOfRangeException(nameof(dir));
        }

        private void HideArrows() {
            foreach ( var arrow in allArrows ) {
                arrow.HideInstant();
            }
        }

        private void FadeArrows() {
            foreach (var arrow in allArrows ) {
                arrow.Fade();
            }
        }

        private void ShowArrows() {
            foreach ( var arrow in allArrows ) {
                arrow.Show();
            }
        }
    }
}
