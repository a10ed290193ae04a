/*
 * For NPCs owned by another client, turns off local control components and then, every 0.1
 * seconds, enables the animator only while the body mesh is visible and the main camera is within
 * 175 units. NPCs this client owns keep everything running, and objects whose PhotonView has
 * viewID 0 disable this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NPC_Optimization : MonoBehaviour
{
    private bool isMine;
    private PhotonView _pV;
    private PhotonAnimatorView _pAV;
    private Animator _animator;

    public SkinnedMeshRenderer meshRend;

    public bool isVisible;

    private float distanceThreshold = 175;

    public WaitForSeconds wait = new WaitForSeconds(0.1f);

    void Start()
    {
        _pV = gameObject.GetComponent<PhotonView>();
        _pAV = gameObject.GetComponent<PhotonAnimatorView>();

        if(_pV.viewID != 0)
        {
            _animator = GetComponent<Animator>();
            isMine = _pV.isMine;

            if(isMine == false)
            {
                TurnOffComponents();
                StartCoroutine(DoOptimization());
            }
        }
        else
        {
            enabled = false;
        }
    }

    void OnEnable()
    {
        // The first OnEnable comes before Start sets _animator, so Start launches the loop; this
        // branch only restarts it after a later re-enable.
        if (_animator != null && !isMine)
        {
            StartCoroutine(DoOptimization());
        }
    }

    void OnDisable()
    {
        // StopAllCoroutines is used because the loop is started by method rather than by name.
        StopAllCoroutines();
    }

    void TurnOffComponents()
    {
        GetComponent<NPC_Follow>().navAgent.enabled = false;
        GetComponent<NPC_Follow>().enabled = false;
        gameObject.GetComponent<JobAssign>().enabled = false;
        gameObject.GetComponent<Selection_Button_Assign>().enabled = false;
        gameObject.GetComponent<ClickToSelect>().enabled = false;        
        gameObject.GetComponent<NPC_Audio>().enabled = false;
    }

    IEnumerator DoOptimization()
    {
        isVisible = meshRend.isVisible;

        if (_animator != null)
        {
            if (isVisible)
            {
                float distance = (Camera.main.transform.position - transform.position).magnitude;

                // For example, a visible NPC 200 units away has its animator turned off, while one
                // at 150 units has it on.
                if (distance > distanceThreshold)
                {
                    _animator.enabled = false;
                }
                else
                {
                    _animator.enabled = true;
                }
            }
            else
            {
                _animator.enabled = false;
            }
        }

        yield return wait;
        StartCoroutine(DoOptimization());
    }
}
