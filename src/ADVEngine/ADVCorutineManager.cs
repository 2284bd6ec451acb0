/*
 * Collects the command objects started for the current block of script lines and lets ADVManager
 * wait until none of them reports isRunning. It then destroys their GameObjects and empties the
 * list, so each wait covers only the commands added since the previous one.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ADVEngine
{
	public class ADVCorutineManager : MonoBehaviour
	{
		private List<ADVCommandRunnable> runnableList = new List<ADVCommandRunnable>();

		public IEnumerator initialize()
		{
			if (runnableList == null) {
				runnableList = new List<ADVCommandRunnable> ();
			}
			runnableList.Clear ();
			yield break;
		}

		public void addRunnable(ADVCommandRunnable runnable)
		{
			runnableList.Add(runnable);
		}

		public IEnumerator waitCorutine()
		{
            bool isRunning = false;
			do {
				isRunning = false;

				// Yields one frame before each check, so the wait lasts at least one frame even
				// when the list is empty.
				yield return null;

                foreach(ADVCommandRunnable runnable in runnableList )
                {
                    if( runnable.isRunning )
                    {
                        isRunning = true;
                        break;
                    }
                }
			}while(isRunning);

			deleteCommandObject();
		}

		private void deleteCommandObject()
		{
            foreach (var runnable in runnableList.ToArray())
            {
                Destroy(runnable.gameObject);
            }

            runnableList.Clear();
		}
	}
}
