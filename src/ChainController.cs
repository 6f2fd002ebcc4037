/*
 * Passes snap-off calls and coil speed reads and writes straight through to the Chain given at
 * construction, and keeps no state of its own.
 */
using UnityEngine;

public class ChainController 
{

    Chain chain;

    public ChainController(Chain chain){
        this.chain = chain;
    }

    public void snapOffA() {
        chain.snapOffA();
    }

    public void snapOffB() {
        chain.snapOffB();
    }

    public float coilASpeed {
        set { chain.coilASpeed = value; }
        get { return chain.coilASpeed; }
    }

    public float coilBSpeed {
        set { chain.coilBSpeed = value; }
        get { return chain.coilBSpeed; }
    }
}
