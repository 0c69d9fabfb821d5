/*
 * One state of a CPigContainer, tagged by an E_STATE, with start, end, step and collision hooks.
 */
using UnityEngine;

public interface IPigState
{
    CPigContainer.E_STATE getType();

    void process();

    void maybe();

    void onEnd();

    void onStart();

    void setContainer(CPigContainer container);

    void onCollisionEnter(Collision collision, CPhysicObject2D callObj);
}
