/*
 * Empty serializable class with no fields or behaviour of its own.
 */
using System;

[Serializable]
public class TableData {

  
}
