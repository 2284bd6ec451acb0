/*
 * A command that takes no arguments and does nothing: its setting ignores them and always returns
 * true.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ADVEngine
{
	public class ADVCommandAnimationWait : ADVCommandRunnable
    {
        protected override bool setting(string[] argument, ADVResourceManager resourceManager, ADVObjectManager objectManager)
        {
            return true;
        }
    }
}
