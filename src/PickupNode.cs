/*
 * A rotator node that, when run, makes the brain pick up or put down one object on the tile its
 * rotator points at. It finds that object with a 0.9-unit raycast from the brain on the
 * IfAbleLayer mask. A held object rides 0.9 above the brain as its child with its collider off,
 * and cubes are taken from and placed onto stacks through Cube.topCube.
 */
using UnityEngine;

public class PickupNode : RotatorNode
{

    [SerializeField] SmartPop objPopper;
    public override void Run()
    {
        // The step is counted first, so a win by this pickup or drop is judged with it.
        base.Run();

        Debug.DrawRay(brain.transform.position, rotator.transform.right * 0.9f, Color.magenta, 5);


        RaycastHit2D hit = Physics2D.Raycast(brain.transform.position, rotator.transform.right, 0.9f, GM.gM.IfAbleLayer);

        // Picking up needs the Pickable tag. A cube's stack gives up its top cube and recomputes
        // topCube; anything else is taken whole.
        if (brain.pickedup == null)
        {


            if(hit.collider != null && hit.collider.gameObject.tag == "Pickable")
            {

                AudioManager.PlayClip("PickUp");

                

                if (hit.collider.GetComponent<OnPick>())
                {
                    hit.collider.GetComponent<OnPick>().onPick.Invoke();
                }

                Instantiate(GM.gM.vanishFX,hit.collider.transform.position,Quaternion.identity);

                if (hit.collider.GetComponent<Cube>()) //if cube
                {
                  

                    hit.collider.GetComponent<Cube>().topCube.transform.position = brain.transform.position + Vector3.up * 0.9f;
                    hit.collider.GetComponent<Cube>().topCube.transform.SetParent(brain.transform);
                    brain.pickedup = hit.collider.GetComponent<Cube>().topCube.transform;


                    hit.collider.GetComponent<Cube>().topCube = hit.collider.GetComponent<Cube>().GetTopCube();



                }
                else
                {
                    hit.collider.transform.position = brain.transform.position + Vector3.up * 0.9f;
                    hit.collider.transform.SetParent(brain.transform);
                    brain.pickedup = hit.collider.transform;

                }

                brain.pickedup.GetComponent<Collider2D>().enabled = false;
                if (brain.pickedup.GetComponent<YOrderInLayers>() != null)
                {
                    // baseL is raised by 100 while the object is carried and lowered by the same
                    // 100 on drop.
                    brain.pickedup.GetComponent<YOrderInLayers>().baseL += 100;
                }



                // An object hit by the ray and named Win wins the level when picked up.
                if (hit.collider.gameObject.name == "Win")
                {
                    GM.gM.Win();
                }

            }



        }
        else
        {

            AudioManager.PlayClip("PickDrop");

            objPopper.toPop = brain.pickedup;
            objPopper.Play();

            bool cubeOnCube = false;
            bool wasCube = false;

            hit = Physics2D.Raycast(brain.transform.position, rotator.transform.right, 0.9f, GM.gM.IfAbleLayer);


            // A wall blocks the drop and the object stays held, though the drop sound and pop have
            // already played.
            if (hit.collider && hit.collider.tag == "Wall")
            {
                return;
            }

            if(brain.pickedup.GetComponent<Cube>() != null)
            {
                wasCube = true;
                if(hit.collider != null && hit.collider.GetComponent<Cube>() != null)
                {
                    cubeOnCube = true;
                    // A bigger cube can't go on a smaller top cube: top size 1 with held size 2
                    // returns and keeps the cube held.
                    if (hit.collider.GetComponent<Cube>().topCube.size < brain.pickedup.GetComponent<Cube>().size)
                    {
                        return;
                    }
                }


            }



            // A stacked cube is parented to the base cube and keeps its collider off, so later
            // rays hit the base, whose topCube points up the stack. Any other drop re-enables the
            // collider and returns the object to the level.
            if (wasCube && hit.collider && hit.collider.GetComponent<Cube>())
            {
                brain.pickedup.SetParent(hit.collider.transform);
                hit.collider.GetComponent<Cube>().topCube = brain.pickedup.GetComponent<Cube>();
            }
            else                                                                                             
            {
                brain.pickedup.GetComponent<Collider2D>().enabled = true;
                brain.pickedup.SetParent(GM.gM.level.transform);
            }

            // The object lands one unit along rotator.right from the brain, raised by
            // Cube.topCubeOffset for the held size when stacked on a cube.
            brain.pickedup.transform.position = brain.transform.position + rotator.transform.right + (wasCube && cubeOnCube ? Vector3.up * Cube.topCubeOffset[brain.pickedup.GetComponent<Cube>().size] : Vector3.zero);
            if (brain.pickedup.GetComponent<YOrderInLayers>() != null)
            {
                brain.pickedup.GetComponent<YOrderInLayers>().baseL -= 100;
            }


            brain.pickedup = null;
            hit.collider?.GetComponent<Cube>()?.CheckIfWin();

        }









    }

}
