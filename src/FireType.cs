/*
 * Serializable firing modes: Queue has the value 0 and Semi the value 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
[Serializable]
public enum FireType
{
    Queue, Semi    
}
