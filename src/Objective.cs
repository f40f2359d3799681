/*
 * Runs a cutscene when a collider enters this trigger: the player stops, the camera moves to
 * camPosition and dialogue starts. Return advances paragraphs during the cutscene, and
 * EndCutscene, called from elsewhere, marks it done, frees player and camera and sets
 * nextObjective as the player's target.
 */
using UnityEngine;

public class Objective : MonoBehaviour
{
    public Transform camPosition;
    public DialogueText dialogueText;
    public bool inCutscene;
    public bool hasCompleted;
    public Transform nextObjective;

    PlayerMovement player;
    CameraFollow cam;
    DialogueController dialogueController;

    private void Start()
    {
        player = FindAnyObjectByType<PlayerMovement>();
        cam = FindAnyObjectByType<CameraFollow>();
        dialogueController = FindAnyObjectByType<DialogueController>();
    }

    private void Update()
    {
        if(inCutscene && Input.GetKeyDown(KeyCode.Return))
        {
            dialogueController.DisplayNextParagraph(dialogueText);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Any collider starts it, and re-entering replays it until EndCutscene has run.
        if(!hasCompleted)
        {
            StartCutscene();
        }
    }

    void StartCutscene()
    {
        player.canMove = false;
        cam.tempTarget = camPosition;
        inCutscene = true;

        dialogueController.currentObj = this;
        dialogueController.DisplayNextParagraph(dialogueText);
    }

    public void EndCutscene()
    {
        hasCompleted = true;
        inCutscene = false;
        cam.tempTarget = null;
        player.canMove = true;
        player.target = nextObjective;

    }
}
