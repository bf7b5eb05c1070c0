using UnityEngine;
/// <summary>
/// Placement ghost: each frame it tints its material red or blue and sets espacoOK to show whether
/// the spot can be built on.
/// </summary>
public class Construcao : MonoBehaviour {
    public Material materialFicticio;
    public bool espacoOK;
    public Transform posEstrutura;

    Collider[] hitColliders;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        VerificaConstrucaoEmArea();
        Identifica_PosEstrutura();
	}

    private void VerificaConstrucaoEmArea(){
        // Half-extents of 0.49 give a box just under one unit, so neighbours touching exactly at
        // the cell border are not counted.
        hitColliders = Physics.OverlapBox(transform.position, new Vector3(.49f, .49f, .49f));
        // The loop returns on the first blocking hit; later colliders cannot turn it back to OK.
        // With no overlaps at all, espacoOK follows posEstrutura and the colour keeps its last value.
        espacoOK = posEstrutura != null;
        foreach (var hitCollider in hitColliders) {
            if (hitCollider.CompareTag("Descarregar_Carga") || posEstrutura == null){
                materialFicticio.color = new Color(1f, 0f, 0f, 0.5f);
                materialFicticio.SetColor("_EmissionColor", Color.red);
                espacoOK = false;
                return;
            }
            else{
                materialFicticio.color = new Color(0.357f, 0.702f, 0.867f, 0.5f);
                Color emissionColor = new Color(0.1480776f, 0.3499663f, 0.4433962f);
                materialFicticio.SetColor("_EmissionColor", emissionColor);
                espacoOK = true;
            }
        }
    }
    void Identifica_PosEstrutura(){

        // Ray reaches at most 1 unit; the direction is scaled by half but only its direction
        // matters.
        if (Physics.Raycast(transform.position, transform.forward / 2, out RaycastHit hit, 1)) {
            if (hit.collider.CompareTag("posEstrutura")){
                posEstrutura = hit.collider.transform;
            }
            else{
                posEstrutura = null;
            }
        }
        else{
            posEstrutura = null;
        } 
    }

    private void OnDrawGizmos() {
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(transform.position, Vector3.one);
    }
}
