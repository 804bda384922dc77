/*
 * Shows a line of text and closes when the screen is touched.
 */
using UnityEngine;

public class PuzzleInfoPopup : mLayer {
    public UILabel textLabel;
    public void setPuzzleInfoPopup(string text) {
        textLabel.text = text; 
    }
    
    public void touchScreen() {
        EndLayer();
    }
}
