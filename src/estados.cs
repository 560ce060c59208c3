/*
 * Declares an internal class estados with no members.
 */
using UnityEngine;

class estados
{
}
