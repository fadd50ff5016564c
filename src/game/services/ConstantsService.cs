/*
 * Reads build constants, currently only the version number, from the Constants component on the
 * ConstantContainer prefab under Resources when the service is constructed.
 */
using UnityEngine;

namespace game.services
{
	public class ConstantsService : Service
	{
		public ConstantsService()
		{
            GameObject constantContainer = Resources.Load("ConstantContainer", typeof(GameObject)) as GameObject;
            // If the prefab or its Constants component is missing, versionNumber stays null.
            if (constantContainer != null)
            {
                Constants constants = constantContainer.GetComponent<Constants>();
                if (constants != null)
                {
                    InitializeConstants(constants);
                }
            }
		}

		public string versionNumber
		{
			get;
			private set;
		}

        private void InitializeConstants(Constants constants)
        {
            versionNumber = constants.versionNumber;
        }
	}
}
