/*
 * An attribute whose constructor takes a type and discards it.
 */
using System;

namespace AOT {
	public sealed class MonoPInvokeCallbackAttribute : Attribute {
		public MonoPInvokeCallbackAttribute(Type type){
		}
	}
}
